/*
 * Adds three single-file compare commands to the Explorer context menu: compare with previous,
 * compare with remote and compare with incoming. GetContributions stores the Memoizer that the
 * three CanShow predicates later query about the whole selection, so it has to run before any of
 * them. Each Do method runs ScmWinExplorerUtils.PreOp in a blocking, cancellable operation behind
 * a progress dialog to get the out parameters holding the sandbox. On completion it shows any
 * error, and otherwise passes that sandbox and the first selected path to a compare routine on the
 * dialog's dispatcher without blocking.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.explorer.scm;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.process.client;
using System.Windows;

namespace com.ibm.team.explorer.scm.menucontributions
{
    /// <summary>
    /// Provides the "Compare With"  for team files and folders.
    /// </summary>
    ///
    internal sealed class CompareMenuProvider
    {
        /// <summary>
        /// Set only by GetContributions and read by every CanShow predicate; it is null until
        /// GetContributions has run, so a predicate called earlier would throw.
        /// </summary>
        private Memoizer _m;

        /// <summary>
        /// The predicate and action delegates are bound to this instance, so the predicates see the
        /// Memoizer stored here; all three items pass the same value 55 and an empty image path.
        /// </summary>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            _m = m;

            List<ExplorerMenuItem> results = new List<ExplorerMenuItem>
                {
                    new ExplorerMenuItem(ScmWinExplorerResources.COMPARE_PREV,
                                         MenuItemType.Menuitem,
                                         CanShowCompare,
                                         DoCompare,
                                         ScmWinExplorerResources.COMPARE_PREV_HELP,
                                         55,
                                         string.Empty),

                    new ExplorerMenuItem(ScmWinExplorerResources.COMPARE_REMOTE,
                                         MenuItemType.Menuitem,
                                         CanShowCompareWithRemote,
                                         DoCompareWithRemote,
                                         ScmWinExplorerResources.CompareRemoteHelp,
                                         55,
                                         string.Empty),

                    new ExplorerMenuItem(ScmWinExplorerResources.CompareWithIncoming,
                                         MenuItemType.Menuitem,
                                         CanShowCompareWithIncoming,
                                         DoCompareWithIncoming,
                                         ScmWinExplorerResources.CompareWithIncomingHelp,
                                         55,
                                         string.Empty)
           };

            return results;
        }

        // can only diff the selected resource
        private bool CanShowCompare(IList<FileItem> items)
        {
            // Checked first, so a failed prerequisite hides the command before any selection state
            // is queried.
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // Only a single selection qualifies; selecting two dirty shared files hides the
            // command.
            if (items.Count == 1)
            {
                // The file must be dirty or outgoing, and also shared, not ignored and a file;
                // these answers come from the Memoizer rather than from the items list.
                if (_m.AllAreDirty() || _m.AllAreOutgoing())
                {
                    if (_m.AllAreShared() && _m.AllResourcesUnIgnored() && _m.AllAreFiles())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Neither hwnd nor the instance state is used here; the work goes through an
        /// OperationRunner whose progress dialog also supplies the dispatcher for the UI steps.
        /// </summary>
        private void DoCompare(IntPtr hwnd, IList<FileItem> items)
        {
            /* Collect pending info. */

            ProgressMonitorDialog viewer =
                        new ProgressMonitorDialog(null, ScmWinExplorerResources.GET_SANDBOX_FOR_PATH);

            // IsBlocking and CanCancel are both set, so the user waits on the dialog but can
            // abandon the sandbox lookup.
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = 
                    new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
                    {
                        IsBlocking = true,
                        CanCancel = true
                    };

            runner.Run((inparms, monitor) =>
            {
                try
                {
                    // The finally block calls Done on the monitor even if PreOp throws, so the
                    // progress dialog is closed in every case.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            },
            new SCMDelegateInParms(items, viewer.Dispatcher),
            (inparms, outparms, isCancelled, e) =>
            {
                // A cancelled run returns silently, without reporting any exception that came with
                // it.
                if (!isCancelled)
                {
                    if (e != null)
                    {
                        // Errors from PreOp are shown through the dialog's dispatcher, and no
                        // compare is attempted.
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }
                    // A missing parameter object ends the command without any message.
                    if (inparms == null || outparms == null)
                    {
                        return;
                    }

                    // The compare is queued on the UI dispatcher instead of running inside the
                    // completion callback.
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                       delegate
                       {
                           // Only the first path is used; CanShowCompare allows one item, and a
                           // null path ends the command silently.
                           if (inparms.Paths[0] == null)
                           {
                               return;
                           }
                           
                           com.ibm.team.scm.ui.util.CompareWithUtility.Compare(outparms.Sandbox, inparms.Paths[0]);
                       });
                }
            });
        }

        /// <summary>
        /// Mirrors CanShowCompare on one point: this needs NoneAreDirty, so a dirty single file
        /// offers compare with previous but not compare with remote, while a clean shared file with
        /// an outgoing change offers both.
        /// </summary>
        private bool CanShowCompareWithRemote(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            if (items.Count == 1 &&
                _m.AllAreShared() &&
                _m.AllAreFiles() &&
                _m.AllResourcesUnIgnored() &&
                _m.NoneAreDirty())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Static, unlike DoCompare, but it follows the same steps and differs only in the final
        /// call to CompareWithRemote.
        /// </summary>
        private static void DoCompareWithRemote(IntPtr hwnd, IList<FileItem> items)
        {
            /* Collect pending info. */

            ProgressMonitorDialog viewer =
                        new ProgressMonitorDialog(null, ScmWinExplorerResources.GET_SANDBOX_FOR_PATH);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = 
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
                {
                    IsBlocking = true,
                    CanCancel = true
                };

            runner.Run((inparms, monitor) =>
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            },
            new SCMDelegateInParms(items, viewer.Dispatcher),
            (inparms, outparms, isCancelled, e) =>
            {
                if (!isCancelled)
                {
                    if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }
                    if (inparms == null || outparms == null)
                    {
                        return;
                    }

                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                       delegate
                       {
                           // As in DoCompare, only the first path is compared and a null one ends
                           // the command silently.
                           if (inparms.Paths[0] == null)
                           {
                               return;
                           }

                           com.ibm.team.scm.ui.util.CompareWithUtility.CompareWithRemote(outparms.Sandbox, inparms.Paths[0]);
                       });
                }
            });
        }

        /// <summary>
        /// Same lookup and completion steps as DoCompare; only the final call differs and goes to
        /// CompareIncomingWithPreviousProgress.
        /// </summary>
        private void DoCompareWithIncoming(IntPtr hwnd, IList<FileItem> items)
        {
            /* Collect pending info. */

            ProgressMonitorDialog viewer =
                        new ProgressMonitorDialog(null, ScmWinExplorerResources.GET_SANDBOX_FOR_PATH);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = 
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
                {
                    IsBlocking = true,
                    CanCancel = true
                };

            runner.Run((inparms, monitor) =>
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            },
            new SCMDelegateInParms(items, viewer.Dispatcher),
            (inparms, outparms, isCancelled, e) =>
            {
                if (!isCancelled)
                {
                    if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }
                    if (inparms == null || outparms == null)
                    {
                        return;
                    }

                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                       delegate
                       {
                           if (inparms.Paths[0] == null)
                           {
                               return;
                           }

                           // The sandbox from PreOp and the single selected path are the only
                           // inputs to the incoming comparison.
                           com.ibm.team.scm.ui.util.FilesystemUtil.CompareIncomingWithPreviousProgress(outparms.Sandbox, inparms.Paths[0]);
                       });
                }
            });
        }

        /// <summary>
        /// Requires one shared file with incoming changes; unlike the other two predicates it
        /// checks neither ignore state nor dirtiness, so a dirty ignored file with incoming changes
        /// still qualifies.
        /// </summary>
        private bool CanShowCompareWithIncoming(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            if (items.Count == 1 &&
                _m.AllAreFiles() &&
                _m.AllAreShared() &&
                _m.AllAreIncoming())
            {
                return true;
            }

            return false;
        }
    }
}
