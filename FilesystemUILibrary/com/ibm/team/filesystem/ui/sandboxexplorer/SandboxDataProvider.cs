using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// Keeps the sandbox cache up to date in the background, without user interface: it is refreshed when a
    /// sandbox becomes the current one, when the files of the current sandbox change, and when the server
    /// side of the pending changes changed.
    /// </summary>
    public class SandboxDataProvider
    {
        public SandboxDataProvider()
        {
            FilesystemEventMediator.DefaultInstance.SandboxConnected += OnSandboxEvent;
            FilesystemEventMediator.DefaultInstance.SandboxChanged += OnSandboxEvent;
            PendingChangesSynchronizer.SyncCacheChanged += OnSyncCacheChanged;
        }

        private void OnSandboxEvent(object sender, SandboxEventArgs e)
        {
            Refresh(e.Sandbox);
        }

        private void OnSyncCacheChanged(object sender, EventArgs e)
        {
            Refresh(SyncCache.Instance.GetCopyFileArea());
        }

        private static void Refresh(string sandbox)
        {
            if (sandbox == null)
            {
                return;
            }
            new OperationRunner<string, object>(new HiddenProgressViewer()).Run((path, monitor) =>
            {
                SandboxInformatonCache.DefaultInstance.Refresh(path, null, monitor);
                return null;
            }, sandbox, null);
        }
    }
}
