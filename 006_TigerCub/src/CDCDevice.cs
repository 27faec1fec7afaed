namespace TigerCub
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;

    using log4net;

    /// <summary>
    /// A USB CDC serial port read and written as a file: a thread reads the port and hands each
    /// batch of bytes to HandleDataReceived; OnDeviceRemoved is raised when the port stops reading.
    /// </summary>
    public abstract class CDCDevice : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CDCDevice));

        private FileStream _read;
        private FileStream _write;
        private bool _closed;

        public event EventHandler OnDeviceRemoved;

        protected abstract void HandleDataReceived(byte[] data);

        protected void Initialise(string port)
        {
            // Raw mode, so the terminal passes every byte as it comes and echoes none.
            Process.Start(new ProcessStartInfo("stty", "-F " + port + " raw -echo") { UseShellExecute = false }).WaitForExit();
            _read = new FileStream(port, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _write = new FileStream(port, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(ReadPort) { IsBackground = true, Name = port }.Start();
        }

        private void ReadPort()
        {
            byte[] buffer = new byte[256];
            try
            {
                int n;
                while (!_closed && (n = _read.Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] data = new byte[n];
                    Array.Copy(buffer, data, n);
                    HandleDataReceived(data);
                }
            }
            catch (Exception e)
            {
                log.Debug("Port read ended: " + e.Message);
            }
            if (!_closed && OnDeviceRemoved != null)
            {
                OnDeviceRemoved(this, EventArgs.Empty);
            }
        }

        public void Write(byte[] data)
        {
            if (_closed || _write == null) throw new DockDeviceException("Port is closed");
            _write.Write(data, 0, data.Length);
            _write.Flush();
        }

        public void CloseHandle()
        {
            _closed = true;
            // A write that failed as the dock went leaves its bytes buffered, and closing then
            // throws again; the port is gone either way.
            try { if (_write != null) _write.Close(); } catch (IOException) { }
            if (_read != null) _read.Close();
        }

        public void Dispose()
        {
            CloseHandle();
        }

        /// <summary>
        /// The serial ports of USB devices with these ids, then the ports listed in options.ini
        /// [Dock] Ports (separated by ';') that exist.
        /// </summary>
        public static List<CompatibleDevice> FindDevices(int vendorId, int productId)
        {
            List<CompatibleDevice> list = new List<CompatibleDevice>();
            string product = "PRODUCT=" + vendorId.ToString("x") + "/" + productId.ToString("x") + "/";
            if (Directory.Exists("/sys/class/tty"))
            {
                foreach (string tty in Directory.GetDirectories("/sys/class/tty"))
                {
                    string uevent = Path.Combine(tty, Path.Combine("device", "uevent"));
                    if (File.Exists(uevent) && Array.Exists(File.ReadAllLines(uevent), l => l.StartsWith(product)))
                    {
                        list.Add(new CompatibleDevice("/dev/" + Path.GetFileName(tty), Path.Combine(tty, "device")));
                    }
                }
            }
            foreach (string port in Configuration.IniFile.IniReadString(Configuration.Folders.OptionsIniFile, "Dock", "Ports", "").Split(';'))
            {
                if (port.Trim().Length > 0 && File.Exists(port.Trim()))
                {
                    list.Add(new CompatibleDevice(port.Trim(), port.Trim()));
                }
            }
            return list;
        }
    }

    public class CompatibleDevice
    {
        public string PortName { get; set; }

        /// <summary>
        /// The device's folder under /sys, or the port itself for a port named in options.ini.
        /// </summary>
        public string InstanceID { get; set; }

        public CompatibleDevice(string port, string instance)
        {
            PortName = port;
            InstanceID = instance;
        }
    }

    public class DockDeviceException : Exception
    {
        public DockDeviceException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Restarts the driver of a dock by taking its USB interface's authorisation away and giving it
    /// back, which unbinds and rebinds the driver (needs write access to /sys).
    /// </summary>
    public static class Driver
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Driver));

        public static void ReStartDriver(string instanceId)
        {
            try
            {
                File.WriteAllText(Path.Combine(instanceId, "authorized"), "0");
                File.WriteAllText(Path.Combine(instanceId, "authorized"), "1");
            }
            catch (Exception e)
            {
                log.Error("Cannot restart driver of " + instanceId + ": " + e.Message);
            }
        }

        public static void ReStartDriver(int productId)
        {
            foreach (CompatibleDevice dev in CDCDevice.FindDevices(8568, productId))
            {
                ReStartDriver(dev.InstanceID);
            }
        }
    }
}
