/*
 * A single shared manager keeps a list of docking stations in step with the arrival and departure
 * events raised by DockDevices. Its constructor subscribes to those events before calling Refresh.
 * Each arriving device is wrapped in a CubConnector and a DockingStation. The station is wired to
 * report cub arrivals and departures to Cubs, announced to subscribers, queried, and watched by
 * its own background thread. A departing device is matched back to its station by path, and the
 * station is torn down and announced. EnableDock and Clear act on every station currently in the
 * list.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace TigerCub
{
    public class DockingStationManager
    {
        /// <summary>
        /// Created when the type is first used, so the constructor's subscription to device events
        /// happens then too.
        /// </summary>
        private static DockingStationManager _instance = new DockingStationManager();

        public delegate void HandleDockingStationEvent(DockingStationEventArgs args);

        public List<DockingStation> Stations;

        public static DockingStationManager Instance
        {
            get { return _instance; }
        }

        private DockingStationManager()
        {
            Stations = new List<DockingStation>();

            // Subscribing before Refresh means any change events that Refresh raises already reach
            // the handler below.
            DockDevices.Instance.DockDeviceChangeEvent += new DockDevices.HandleDockDeviceChangeEvent(Instance_DockDeviceChangeEvent);
            DockDevices.Instance.Refresh();
        }

        private void Instance_DockDeviceChangeEvent(DockChangeEventArgs args)
        {
            // Only the arrived and departed kinds are handled, and any other value is ignored.
            switch (args.DockChange)
            {
                case DockChangeEventArgs.DockChangeType.arrived:
                    HandleDockArrived(args.Device);
                    break;
                case DockChangeEventArgs.DockChangeType.departed:
                    HandleDockDeparted(args.Device);
                    break;
            }
        }

        public DockingStation GetStation(string name)
        {
            // Returns the first station with that name, or null when none matches.
            return Stations.Find(d => d.Name == name);
        }

        private void HandleDockArrived(DockDevice dev)
        {
            CubConnector connector = new CubConnector(dev);
            DockingStation station = new DockingStation(connector);

            // Forwards the cub's serial number, together with the cub itself, to the Cubs registry
            // when the station reports it.
            station.Cub.CubSerialNumberArrived += (cub, serial) => Cubs.Get().CubArrived(serial, cub);
            // Only an undock (docked == false) is forwarded, keyed by the cub's serial number.
            station.CubDocked += (ds, docked) => { if (!docked) Cubs.Get().CubDeparted(ds.Cub.SerialNo); };
            // Stations that arrive after EnableDock was called are enabled here, and stations
            // already present were enabled by that call's loop.
            if (_enable_dock)
            {
                station.EnableDock();
            }
            Stations.Add(station);
            // Raised after the station is added, so handlers that call GetStation can find it, and
            // before the status reads below.
            OnDockingStationEvent(new DockingStationEventArgs(station, DockingStationEventArgs.DockingStationEventType.arrived));
            station.ReadCodeInfo();
            station.ReadStatus();
            // A background thread does not keep the process alive on exit.
            new Thread(station.CubDockMonitor) { IsBackground = true }.Start();
        }

        private void HandleDockDeparted(DockDevice dev)
        {
            // The connector's name is compared with the device path, and a departure with no
            // matching station is ignored.
            DockingStation ds = Stations.Find(station => station.Connector.Name == dev.DevicePath);
            if (ds != null)
            {
                // A cub still docked when its station vanishes is reported as departed before the
                // station is removed.
                if (ds.IsCubDocked) Cubs.Get().CubDeparted(ds.Cub.SerialNo);
                ds.Remove();
                Stations.Remove(ds);
                OnDockingStationEvent(new DockingStationEventArgs(ds, DockingStationEventArgs.DockingStationEventType.departed));
            }
        }

        private void OnDockingStationEvent(DockingStationEventArgs args)
        {
            // The delegate is null when there are no subscribers.
            if (_dockingStationEvent != null)
            {
                _dockingStationEvent(args);
            }
        }

        public event HandleDockingStationEvent DockingStationEvent
        {
            // With Synchronized, add and remove lock the manager instance, so concurrent
            // subscriptions do not lose handlers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { _dockingStationEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { _dockingStationEvent -= value; }
        }
        private HandleDockingStationEvent _dockingStationEvent;

        /// <summary>
        /// Remembered so that stations arriving later are also enabled.
        /// </summary>
        private bool _enable_dock = false;

        public void EnableDock()
        {
            _enable_dock = true;
            foreach (DockingStation ds in Stations)
            {
                ds.EnableDock();
            }
        }

        // Clear attempts to turn off any operations that might be in progress
        public void Clear()
        {
            foreach (DockingStation ds in Stations)
            {
                // Stations without a connector are skipped.
                if(ds.Connector != null )
                {
                    ds.Connector.AbortMessage();
                    // Closes all four valves once the message has been aborted.
                    ds.SetValves(false, false, false, false);
                }
            }
            Thread.Sleep(1000);  // arbitrary, but gives time for any devices to complete their returns post abort

            DockDevices.Instance.Clear();
        }
    }

    /// <summary>
    /// Tells subscribers which station changed and whether it arrived or departed.
    /// </summary>
    public class DockingStationEventArgs
    {
        public DockingStation Station { get; set; }

        public enum DockingStationEventType
        {
            arrived,
            departed,
        }

        public DockingStationEventType Event { get; set; }

        public DockingStationEventArgs(DockingStation station, DockingStationEventType evt)
        {
            Station = station;
            Event = evt;
        }
    }
}
