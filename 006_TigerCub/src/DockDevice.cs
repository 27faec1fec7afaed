/*
 * Wraps one port of a compatible dock as an IComm. The constructor hands the device's port name to
 * the base Initialise. Each received chunk is raised again one byte at a time through
 * CommByteReceived. Send writes bytes and returns false on failure, and an IOException marks the
 * port so that Close restarts its driver after closing the handle.
 */
namespace TigerCub
{
    using System.IO;

    using log4net;

    public class DockDevice : CDCDevice, IComm
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DockDevice));

        private bool _restart_needed = false;

        public string DevicePath { get; set; }

        public CompatibleDevice Device { get; set; }

        public DockDevice(CompatibleDevice dev)
        {
            DevicePath = dev.PortName;
            Device = dev;
            
            log.Debug("Opening " + DevicePath);
            Initialise(DevicePath);
        }

        protected override void HandleDataReceived(byte[] data)
        {
            foreach (byte b in data)
            {
                // The subscriber check is made for each byte, and with no subscriber the data is
                // dropped.
                if (CommByteReceived != null)
                {
                    CommByteReceived(b);
                }
            }
        }

        public void Close()
        {
            log.Debug("Closing " + DevicePath);

            CloseHandle();
            if (_restart_needed) Driver.ReStartDriver(Device.InstanceID);
        }

        public bool Send(byte[] b)
        {

            try
            {
                Write(b);
                return true;
            }
            catch (DockDeviceException)
            {
                // Ignore
            }
            catch (IOException)
            {
                // Only an IOException sets this flag; a DockDeviceException just returns false.
                _restart_needed = true;
            }
            return false;
        }

        public event CommByteReceivedHandler CommByteReceived;

    }
}
