using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>Sets, refreshes and unsets the current sandbox, and refreshes what the sandbox cache knows of it.</summary>
    public static class FilesystemSandboxUtil
    {
        public static void SetSandboxWithRefresh(string path)
        {
            SetSandboxWithRefresh(path, ScmUILibraryCommonMessages.SetSandboxTitle);
        }

        /// <summary>Makes the sandbox at (or above) the path the current one, then refreshes its local and remote changes.</summary>
        public static void SetSandboxWithRefresh(string path, string title)
        {
            OperationUtil.Run(title, ScmUILibraryCommonMessages.SetSandboxError, monitor =>
            {
                string sandbox = SandboxOf(path);
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 40));
                RefreshSandboxChanges(sandbox, new SubProgressMonitor(monitor, 30));
                RefreshRemoteChanges(sandbox, new SubProgressMonitor(monitor, 30));
            });
        }

        public static void RefreshSandboxAndRemoteChangesWithProgress(string path)
        {
            OperationUtil.Run(ScmUILibraryCommonMessages.RefreshSandboxTitle, ScmUILibraryCommonMessages.RefreshSandboxError, monitor =>
            {
                string sandbox = SandboxOf(path);
                RefreshSandboxChanges(sandbox, new SubProgressMonitor(monitor, 50));
                RefreshRemoteChanges(sandbox, new SubProgressMonitor(monitor, 50));
            });
        }

        /// <summary>Unsets the sandbox at (or above) the path: it is no longer the current one and the cache forgets it.</summary>
        public static void DisconnectSandbox(string path)
        {
            OperationUtil.Run(ScmUILibraryCommonMessages.UnsetSandboxTitle, ScmUILibraryCommonMessages.UnsetSandboxError, monitor =>
            {
                string sandbox = SandboxOf(path);
                SyncCache.Instance.DisconnectCopyFileArea(sandbox);
                SandboxInformatonCache.DefaultInstance.Clear(sandbox);
            });
        }

        /// <summary>Recomputes the local changes of the sandbox's items that the cache knows.</summary>
        public static void RefreshSandboxChanges(string sandbox, IProgressMonitor monitor)
        {
            RefreshSandboxChanges(sandbox, null, monitor);
        }

        /// <summary>Recomputes the local changes of the sandbox's items that the cache knows and of the paths.</summary>
        public static void RefreshSandboxChanges(string sandbox, IList<string> paths, IProgressMonitor monitor)
        {
            SandboxInformatonCache.DefaultInstance.Refresh(sandbox, paths, monitor);
        }

        /// <summary>Recomputes the incoming changes and conflicts of the sandbox's items that the cache knows.</summary>
        public static void RefreshRemoteChanges(string sandbox, IProgressMonitor monitor)
        {
            SandboxInformatonCache.DefaultInstance.Refresh(sandbox, null, monitor);
        }

        private static string SandboxOf(string path)
        {
            string sandbox = SandboxUtil.FindExistingSandboxInParentHieracrchy(path);
            if (sandbox == null)
            {
                throw new ResourceNotFoundException(string.Format(ScmUILibraryCommonMessages.NotInASandbox, path));
            }
            return sandbox;
        }
    }
}
