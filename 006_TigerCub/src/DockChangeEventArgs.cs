/*
 * Carries a dock device, its port path and whether it arrived or departed to handlers of
 * DockDevices.DockDeviceChangeEvent.
 */
namespace TigerCub
{
    public class DockChangeEventArgs
    {
        public string DevicePath { get; set; }
        public DockChangeType DockChange { get; set; }
        public DockDevice Device { get; set; }

        public DockChangeEventArgs(string name, DockDevice dev, DockChangeType evt)
        {
            Device = dev;
            DevicePath = name;
            DockChange = evt;
        }

        public enum DockChangeType
        {
            arrived,
            departed
        }
    }
}
