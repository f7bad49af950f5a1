/*
 * Locks, unlocks, ignores and unignores sandbox files through the filesystem client, each call run
 * inside OperationUtil.Run so it works in the background, shows a failure to the user and is
 * waited for. Lock and unlock share the private Lock helper, which splits the paths by their
 * sandbox, sends one lock or unlock request per sandbox and then refreshes the sandbox cache for
 * those paths. Ignore and unignore make one client call for the given sandbox and refresh the
 * cache for the same paths.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Locks and unlocks files in the flow target of their repository workspace (a work area's workspace
    /// flows to its stream too, so both forms lock there).
    /// </summary>
    public static class LockUnlockUtility
    {
        /// <param name="autoLock">true when a file is locked because it is edited: the lock then runs without being waited for</param>
        public static void LockResourcesInDefaultFlowTarget(IList<string> paths, bool autoLock)
        {
            if (autoLock)
            {
                // With autoLock the lock runs under a hidden progress viewer instead of
                // OperationUtil.Run, so no status display appears, and no completion callback is
                // passed, so nothing here reports a failure.
                new OperationRunner<object, object>(new HiddenProgressViewer()).Run((input, monitor) =>
                {
                    Lock(paths, true, monitor);
                    return null;
                }, null, null);
            }
            else
            {
                OperationUtil.Run(ScmUILibraryCommonMessages.LockTitle, ScmUILibraryCommonMessages.LockError, monitor => Lock(paths, true, monitor));
            }
        }

        public static void LockResources(IList<string> paths)
        {
            OperationUtil.Run(ScmUILibraryCommonMessages.LockTitle, ScmUILibraryCommonMessages.LockError, monitor => Lock(paths, true, monitor));
        }

        public static void UnlockResourcesInDefaultFlowTarget(IList<string> paths)
        {
            // Lock takes no target argument, so this is exactly UnlockResources.
            UnlockResources(paths);
        }

        public static void UnlockResources(IList<string> paths)
        {
            OperationUtil.Run(ScmUILibraryCommonMessages.UnlockTitle, ScmUILibraryCommonMessages.UnlockError, monitor => Lock(paths, false, monitor));
        }

        private static void Lock(IList<string> paths, bool lockResources, IProgressMonitor monitor)
        {
            // Paths are grouped by sandbox, so x and y in sandbox A and z in sandbox B give two
            // LockResources calls, the first with two paths.
            foreach (IGrouping<string, string> sandbox in paths.GroupBy(p => FilesystemClient.DefaultInstance.GetCopyFileArea(p)))
            {
                if (sandbox.Key == null)
                {
                    // Sandboxes grouped earlier have already been locked when this throws.
                    throw new ResourceNotFoundException(string.Format(ScmUILibraryCommonMessages.NotInASandbox, sandbox.First()));
                }
                FilesystemClient.DefaultInstance.LockResources(sandbox.Key, sandbox.ToArray(), lockResources, monitor);
                // Refreshing after the lock call lets the cache pick up the new lock state of
                // these paths.
                SandboxInformatonCache.DefaultInstance.Refresh(sandbox.Key, sandbox.ToList(), monitor);
            }
        }
    }

    /// <summary>Adds files and folders to the ignore list (.jazzignore) of their folder, or takes them out of it.</summary>
    public static class IgnoreUnignoreUtility
    {
        public static void Ignore(string sandbox, string shareDir, IList<string> paths)
        {
            OperationUtil.Run(ScmUILibraryCommonMessages.IgnoreTitle, ScmUILibraryCommonMessages.IgnoreError, monitor =>
            {
                // The flag true adds the paths to the ignore list; Unignore passes false to take
                // them out.
                FilesystemClient.DefaultInstance.IgnoreResources(sandbox, paths.ToArray(), true, monitor);
                SandboxInformatonCache.DefaultInstance.Refresh(sandbox, paths, monitor);
            });
        }

        public static void Unignore(string sandbox, string shareDir, IList<string> paths)
        {
            OperationUtil.Run(ScmUILibraryCommonMessages.UnignoreTitle, ScmUILibraryCommonMessages.UnignoreError, monitor =>
            {
                FilesystemClient.DefaultInstance.IgnoreResources(sandbox, paths.ToArray(), false, monitor);
                SandboxInformatonCache.DefaultInstance.Refresh(sandbox, paths, monitor);
            });
        }
    }
}
