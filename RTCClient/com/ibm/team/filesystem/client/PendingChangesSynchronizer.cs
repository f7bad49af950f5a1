using System;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Tells the views of pending changes that the synchronization state changed on the server side (a delivery
    /// into a flow target was announced), so that they compute it again.
    /// </summary>
    public static class PendingChangesSynchronizer
    {
        public static event EventHandler SyncCacheChanged;

        public static void RaiseSyncCacheEvent()
        {
            EventHandler handler = SyncCacheChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }
    }
}
