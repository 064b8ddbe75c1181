using System;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Raised by IAutoUpdater when downloading or applying updates has completed.
    /// </summary>
    public class AutoUpdaterEventArgs : EventArgs
    {
    }
}
