/*
 * Carries a cub and what happened to it to event handlers, as Cubs does when a cub arrives or
 * departs.
 */
namespace TigerCub
{
    using System;

    public class CubEventArgs
    {
        public Cub TheCub { get; set; }

        public CubEventArgs.Action TheAction { get; set; }

        public CubEventArgs(Cub cub, CubEventArgs.Action action)
        {
            TheCub = cub;
            TheAction = action;
        }

        /// <summary>
        /// CubArrived and Found are aliases of Arrived, and CubDeparted of Departed, so they
        /// compare equal.
        /// </summary>
        public enum Action
        {
            Arrived,
            Departed,
            ConfigRead,
            CubArrived = Arrived,
            CubDeparted = Departed,
            Found = Arrived
        }
    }
}
