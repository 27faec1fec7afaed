/*
 * Keeps one list of known cubs, seeded from the directories under the cubs root, and raises
 * CubEvent as cubs arrive and depart. An arrival by serial number finds or creates the Cub, making
 * its instrument folder first for a new one, then attaches the connection, calls Cub.Arrived and
 * notifies listeners. A departure calls Cub.Departed and notifies listeners, and one for an
 * unknown serial does nothing.
 */
namespace TigerCub
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using log4net;

    public class Cubs
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Cubs));

        private List<Cub> _cubs;

        public List<Cub> TheCubs
        {
            get { return _cubs; }
        }

        private static Cubs _me = null;

    	private Cubs() 
		{
            _cubs = new List<Cub>();
            FillCubList();		
        }

        /// <summary>
        /// The instance, and with it the disk scan in FillCubList, is created on the first call;
        /// later calls return the same object.
        /// </summary>
        public static Cubs Get()
        {
            if (_me == null)
            {
                _me = new Cubs();
            }

            return _me;
        }

        /// <summary>
        /// A linear search returns the first cub whose SerialNo exactly equals serialNo. serialNo
        /// must not be null, because Equals is called on it.
        /// </summary>
        public Cub GetCub(String serialNo)
        {
            foreach( Cub cub in this.TheCubs)
            {
                if (serialNo.Equals(cub.SerialNo))
                {
                    return cub;
                }
            }
            return null;
        }

        public void CubArrived(Cub cub, TigerCub connection)
        {
            log.Debug("Cub Arrived: " + cub.SerialNo);
            // Connection is set before Cub.Arrived and before the event, so both see it.
            cub.Connection = connection;
            cub.Arrived();
            OnCubEvent(new CubEventArgs(cub, CubEventArgs.Action.Arrived));
        }

        public void CubArrived(String serial_number, TigerCub connection)
        {
            // Lookup Cub, create if not there
            Cub current = GetCub(serial_number);
            if (current == null)
            {
                log.Debug("New cub: " + serial_number);

                string dir = Configuration.Folders.InstrumentFolder(serial_number);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            
                Cub cub = new Cub(serial_number);
                // The new cub is already in the list when the arrival event fires, so handlers
                // that call GetCub find it.
                TheCubs.Add(cub);
                CubArrived(cub, connection);                
            }
            else
            {
                CubArrived(current, connection);                
            }

        }

        internal void CubDeparted(string serial_number)
        {
            log.Debug("Cub Departed: " + serial_number );

            Cub current = GetCub(serial_number);
            // An unknown serial is ignored and no event is raised.
            if( current != null)
            {
                current.Departed();
                OnCubEvent(new CubEventArgs(current, CubEventArgs.Action.Departed));
            }
        }

        private void FillCubList() 
        {
            log.Debug("Filling Cub list from disk");

            if( Directory.Exists(Configuration.Folders.TigerCubsRoot)) 
            {
                DirectoryInfo di = new DirectoryInfo(Configuration.Folders.TigerCubsRoot);

                DirectoryInfo[] dirs = di.GetDirectories();

                foreach (DirectoryInfo dir in dirs)
                {
                    // Each directory whose name starts with "C" becomes a cub, with that name as
                    // its serial. A missing root leaves the list empty.
                    if (dir.Name.StartsWith("C"))
                    {
                        Cub newNub = new Cub(dir.Name);
                        TheCubs.Add(newNub);
                    }
                }
            }

        }

        public delegate void CubEventHandler(CubEventArgs args);

        public event CubEventHandler CubEvent;

        private void OnCubEvent(CubEventArgs args)
        {
            // Handlers run synchronously on the caller's thread.
            if (CubEvent != null)
            {
                CubEvent(args);
            }
            else
            {
                log.Debug("OnCubEvent - No-one is listening!");
            }
        }

    }
}
