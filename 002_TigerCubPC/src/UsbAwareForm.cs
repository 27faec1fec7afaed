using System;
using System.Windows.Forms;
using TigerCub;

namespace TigerCubPC
{
    /// <summary>
    /// A form that refreshes the docks when a USB device arrives or leaves. Windows says so with
    /// WM_DEVICECHANGE; Mono sends no such message, so the docks are also refreshed on a timer.
    /// </summary>
    public class UsbAwareForm : Form
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

        private Timer _usbTimer;

        public UsbAwareForm()
        {
            _usbTimer = new Timer { Interval = 3000 };
            _usbTimer.Tick += delegate { DockDevices.Instance.Refresh(); };
            _usbTimer.Start();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE && ((int)m.WParam == DBT_DEVICEARRIVAL || (int)m.WParam == DBT_DEVICEREMOVECOMPLETE))
            {
                DockDevices.Instance.Refresh();
            }
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _usbTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
