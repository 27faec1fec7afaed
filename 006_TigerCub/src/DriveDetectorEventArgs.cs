using System;

namespace TigerCub
{
    /// <summary>
    /// Argument of DriveDetectorEventHandler.
    /// </summary>
    public class DriveDetectorEventArgs : EventArgs
    {
    }
}
