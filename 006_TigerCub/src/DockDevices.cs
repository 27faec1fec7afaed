/*
 * Tracks the dock ports that are currently attached, through one instance created eagerly. Refresh
 * lists matching devices and opens and adds any port not yet tracked, raising arrived. It then
 * drops and disposes each tracked port that is no longer listed, raising departed. A port can also
 * leave through its OnDeviceRemoved event, and every change reaches listeners through
 * DockDeviceChangeEvent.
 */
namespace TigerCub
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;
    using log4net;

    public class DockDevices
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DockDevices));

        private List<DockDevice> _devices;

        public static DockDevices Instance
        {
            get { return _instance; }
        }

        private static DockDevices _instance = new DockDevices();

        private DockDevices()
        {
            _devices = new System.Collections.Generic.List<DockDevice>();
        }

        public void Refresh()
        {
            log.Debug("Refreshing DockDevices");

            List<CompatibleDevice> dlist = CDCDevice.FindDevices(8568, 768);

            DockDevice foundDevice;
            foreach (CompatibleDevice device in dlist)
            {
                log.Debug("Got DockDevice " + device.PortName);
                // Ports are matched by name, so a port that is already tracked is not opened
                // again.
                foundDevice = _devices.Find((DockDevice d) => { return d.DevicePath == device.PortName; });

                if (foundDevice == null)
                {
                    try
                    {
                        // The device is added only after opening and subscribing succeed, so a
                        // port that fails is tried again on the next Refresh.
                        DockDevice newDevice = new DockDevice(device);
                        log.Debug("Added " + newDevice.DevicePath);
                        newDevice.OnDeviceRemoved += new EventHandler(oNewDevice_OnDeviceRemoved);

                        _devices.Add(newDevice);
                        OnDockDeviceChange(new DockChangeEventArgs(newDevice.DevicePath, newDevice, DockChangeEventArgs.DockChangeType.arrived));   
                    }
                    catch (Exception ex)
                    {
                        log.Error("Exception creating device " + device.PortName + ": " + ex.Message);
                        // Only these three message texts lead to a driver restart; other failures
                        // are only logged.
                        if (ex.Message.Contains("does not exist"))
                        {
                            Driver.ReStartDriver(768);
                        }
                        if (ex.Message.Contains("A device attached to the system is not functioning"))
                        {
                            Driver.ReStartDriver(768);
                        }
                        if (ex.Message.Contains("Access to the port"))
                        {
                            Driver.ReStartDriver(768);
                        }
                    }
                }
            }
            // Each removal breaks out and scans again, because removing from the list inside
            // foreach would make the next iteration throw InvalidOperationException.
            bool found = true;
            while (found)
            {
                found = false;
                foreach (DockDevice dev in _devices)
                {
                    CompatibleDevice match = dlist.Find((CompatibleDevice s) => { return s.PortName == dev.DevicePath; });
                    if (match == null)
                    {
                        log.Debug("Removed " + dev.DevicePath);
                        // Listeners hear departed before the device is removed and disposed.
                        OnDockDeviceChange(new DockChangeEventArgs(dev.DevicePath, dev, DockChangeEventArgs.DockChangeType.departed));
                        _devices.Remove(dev);
                        dev.Dispose();
                        found = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raises departed for every dock, then unhooks and disposes it.
        /// </summary>
        public void Clear()
        {
            foreach( DockDevice dev in _devices ) {
                OnDockDeviceChange(new DockChangeEventArgs(dev.DevicePath, dev, DockChangeEventArgs.DockChangeType.departed));
                dev.OnDeviceRemoved -= new EventHandler(oNewDevice_OnDeviceRemoved);
                dev.Dispose();
            }
            _devices.Clear();
        }

        private void oNewDevice_OnDeviceRemoved(object sender, EventArgs e)
        {
            // A port removed here is off the list, so Refresh will not raise departed for it
            // again. If FindDevices still lists it, Refresh adds it again as a new device.
            _devices.Remove((DockDevice)sender);
            log.Debug("Removed " + ((DockDevice)sender).DevicePath);

            OnDockDeviceChange(new DockChangeEventArgs(((DockDevice)sender).DevicePath, (DockDevice) sender, DockChangeEventArgs.DockChangeType.departed));
        }

        public delegate void HandleDockDeviceChangeEvent(DockChangeEventArgs args);
        public event HandleDockDeviceChangeEvent DockDeviceChangeEvent;
        private void OnDockDeviceChange(DockChangeEventArgs args)
        {
            // Handlers run synchronously, and with none attached the change is not reported.
            if (DockDeviceChangeEvent != null)
            {
                DockDeviceChangeEvent(args);
            }
        }
    }
}
