/*
 * Supplies Lock and Unlock context-menu entries whose visibility and actions both depend on
 * ClientEnvironment.ModeOfOperation. In workspace mode, the checks require a selection with no
 * top-level item, made only of files that are all shared under one share root. Lock also requires
 * the files to be read-only, and Unlock requires them to be locked. In sandbox mode, both checks
 * require only shared files, so both entries can appear for the same selection. The handlers
 * gather sandbox data through PreOp behind a blocking progress dialog, then call LockUnlockUtility
 * on the dialog's dispatcher, using the default-flow-target variants in workspace mode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.util;
using ProgressMonitorUtil = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil;

namespace com.ibm.team.explorer.scm.menucontributions
{
    internal sealed class LockUnlockMenuProvider
    {
        /// <summary>
        /// Only GetContributions sets this field. CanShowLock and CanShowUnLock dereference it
        /// without a null check, so GetContributions must run first.
        /// </summary>
        private Memoizer _m;

        /// <summary>
        /// Returns a new list on each call, with Lock first and Unlock second. The visibility
        /// predicates are instance delegates bound to this object, and the actions are static.
        /// </summary>
        public System.Collections.Generic.ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            _m = m; // make available to handlers

            // return applicable context menu items
            List<ExplorerMenuItem> contributions = new List <ExplorerMenuItem>
                    {
                        new ExplorerMenuItem(ScmWinExplorerResources.LOCK, MenuItemType.Menuitem, CanShowLock,
                                             DoLock, ScmWinExplorerResources.LOCK_HELP, 63,
                                             ExplorerImageCollection.GetImagePath("lock-menu.ico")),

                        new ExplorerMenuItem(ScmWinExplorerResources.UNLOCK, MenuItemType.Menuitem, CanShowUnLock,
                                             DoUnLock, ScmWinExplorerResources.UNLOCK_HELP, 63,
                                             ExplorerImageCollection.GetImagePath("unlock-menu.ico"))
                    };
                

            return contributions;
        }

        /// <summary>
        /// The mode is read on every call, so the answer follows the current mode rather than the
        /// mode at construction. In workspace mode the conditions use &amp;&amp;, so each later
        /// query runs only when every earlier one is true. For example, a selection for which
        /// AllAreFiles is false never reaches AllHaveSameShareRoot or AllAreReadOnly.
        /// </summary>
        internal bool CanShowLock(System.Collections.Generic.IList<FileItem> items)
        {
            // Lock action validations as follows:
            // Lock action is enabled only for files
            // Lock action is disabled for top-level.
            if (ClientEnvironment.ModeOfOperation == ModeOfOperation.WorkspaceMode)
            {
                if (_m.PreRequisiteChecksFailed())
                {
                    return false;
                }

                // don't lock the top level--in workspace case we can't handle the changes to config space required
                if (!_m.HasTopLevelItem() && _m.AllAreFiles() && _m.AllAreShared() && _m.AllHaveSameShareRoot() && _m.AllAreReadOnly())
                {
                    return true;
                }
                return false;
            }
            else
            {
                // "Sandbox" mode of operation
                if (_m.PreRequisiteChecksFailed())
                {
                    return false;
                }

                // Sandbox mode skips the top-level, share-root and read-only conditions, so any
                // selection that passes here also passes the sandbox branch of CanShowUnLock.
                if (_m.AllAreShared() && _m.AllAreFiles())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The auto-lock preference is read before anything else. When it is enabled, each selected
        /// path is added to AutolockNotification with the tag "manualock" before the operation
        /// starts, so the entries exist whether the lock later succeeds, fails or is cancelled.
        /// </summary>
        internal static void DoLock(IntPtr hwnd, IList<FileItem> items)
        {
            Boolean isAutolock = RTCShellPreferencesManager.DefaultInstance.GetSourceControlPreferences().EnableAutoLock;

            if (isAutolock)
            {
                foreach (FileItem file in items)
                {
                    ScmWinExplorerContributions.DefaultInstance.AutolockNotification.Add(file.Path, "manualock");
                }
            }
            // lock the selected files
            var progress = new ProgressMonitorDialog(null, ScmWinExplorerResources.LOCK);
            var runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progress) { IsBlocking = true, CanCancel = true };
            runner.Run((SCMDelegateInParms parms, IProgressMonitor monitor) =>
            {
                try
                {
                    // Reassigning monitor makes the finally close the monitor that BeginWork
                    // returned, so it is closed even when PreOp throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(parms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            },
            new SCMDelegateInParms(items, progress.Dispatcher),
            (SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e) =>
            {
                // The checks run in a fixed order: a cancel returns first, then an exception is
                // shown in an error dialog, and only a non-null pair of parameter objects reaches
                // the lock call.
                if (isCancelled) return;
                if (e != null)
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                    return;
                }
                if (null == inparms || null == outparms) return;

                // The delegate is queued on the progress dialog's dispatcher without blocking.
                ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                    delegate
                    {
                        // ModeOfOperation is read again when the delegate runs, not taken from the
                        // earlier visibility check. Workspace mode passes false as the second
                        // argument of LockResourcesInDefaultFlowTarget.
                        if (ClientEnvironment.ModeOfOperation == ModeOfOperation.WorkspaceMode)
                        {
                            LockUnlockUtility.LockResourcesInDefaultFlowTarget(inparms.Paths, false);
                        }
                        else
                        {
                            // "Sandbox" mode of operation
                            LockUnlockUtility.LockResources(inparms.Paths);
                        }
                    });
            });
        }

        
        /// <summary>
        /// Mirrors CanShowLock, except that in workspace mode AllAreLocked replaces AllAreReadOnly.
        /// So for the same selection in workspace mode, Lock and Unlock are shown only if both of
        /// those queries are true.
        /// </summary>
        internal bool CanShowUnLock(System.Collections.Generic.IList<FileItem> items)
        {
            // Unlock action validations as follows:
            // Unlock action is only for files
            // Unlock action is disabled for top-level.

            if (ClientEnvironment.ModeOfOperation == ModeOfOperation.WorkspaceMode)
            {
                if (_m.PreRequisiteChecksFailed())
                {
                    return false;
                }

                // don't unlock the top level--in workspace case we can't handle the changes to config space required
                if (!_m.HasTopLevelItem() && _m.AllAreFiles() && _m.AllAreShared() && _m.AllHaveSameShareRoot() && _m.AllAreLocked())
                {
                    return true;
                }
                return false;
            }
            else
            {
                // No lock-state condition is checked here, so in sandbox mode Unlock appears for
                // exactly the selections that show Lock.
                if (_m.PreRequisiteChecksFailed())
                {
                    return false;
                }

                if (_m.AllAreShared() && _m.AllAreFiles())
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike DoLock, this handler does not read the auto-lock preference or touch
        /// AutolockNotification. Apart from that it follows the same sequence: PreOp in the body,
        /// then cancel, error and null checks in completion.
        /// </summary>
        internal static void DoUnLock(IntPtr hwnd, IList<FileItem> items)
        {
            // unlock the selected files
            var progress = new ProgressMonitorDialog(null, ScmWinExplorerResources.UNLOCK);
            var runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progress) { IsBlocking = true, CanCancel = true };
            runner.Run((SCMDelegateInParms inparms, IProgressMonitor monitor) =>
            {
                try
                {
                    // The same BeginWork reassignment as DoLock lets the finally close the monitor
                    // that BeginWork returned.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            },
            new SCMDelegateInParms(items, progress.Dispatcher),
            (SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e) =>
            {
                if (isCancelled) return;
                if (e != null)
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                    return;
                }
                if (null == inparms || null == outparms) return;

                // Mode is re-read on the dispatcher. Workspace mode unlocks through the
                // default-flow-target variant, and sandbox mode unlocks the paths directly.
                ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                    delegate
                        {
                            if (ClientEnvironment.ModeOfOperation == ModeOfOperation.WorkspaceMode)
                            {
                                LockUnlockUtility.UnlockResourcesInDefaultFlowTarget(inparms.Paths);
                            }
                            else
                            {
                                // "Sandbox" mode of operation
                                LockUnlockUtility.UnlockResources(inparms.Paths);
                            }
                        });
            });
        }
    }
}
