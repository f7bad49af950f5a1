namespace com.ibm.team.filesystem.client
{
    public partial class SyncCache
    {
        /// <summary>
        /// Stops using the sandbox as the current one ("unset sandbox"); the sandbox stays on disk as it is.
        /// </summary>
        /// <returns>whether it was the current sandbox</returns>
        public bool DisconnectCopyFileArea(string sandbox)
        {
            lock (sandboxLock)
            {
                if (currentSandbox == null || currentSandbox.DisplayName != sandbox)
                {
                    return false;
                }
                currentSandbox = null;
                return true;
            }
        }
    }
}
