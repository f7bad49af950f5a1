/*
 * Adds one Explorer context-menu item that compares a single selected file with the server.
 * GetContributions stores the Memoizer that the enable check later queries, so it must run before
 * the item's handlers, and each call replaces the stored one. The action runs a blocking,
 * cancellable operation behind a progress dialog, which collects resource properties through
 * ScmWinExplorerUtils.PreOp. The completion callback then either shows an error or passes the
 * sandbox and the path to CompareWithUtility on the UI dispatcher.
 */
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.history;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;

namespace com.ibm.team.explorer.scm.menucontributions {
    internal sealed class CompareWithServerMenuContribution {

        /// <summary>
        /// Set by GetContributions and read by CanShowCompareWithServer; it is null until
        /// GetContributions has been called.
        /// </summary>
        private Memoizer _m;

        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m) {
            _m = m;

            List<ExplorerMenuItem> menuItems = new List<ExplorerMenuItem> {
                new ExplorerMenuItem(
                        ScmWinExplorerResources.COMPARE_PREV,
                        MenuItemType.Menuitem,
                        new ExplorerMenuItem.ShouldEnableHandler(CanShowCompareWithServer),
                        new ExplorerMenuItem.DoActionHandler(DoComparWithServer),
                        ScmWinExplorerResources.COMPARE_PREV_HELP,
                        55,
                        string.Empty)};

            return menuItems;
        }

        /// <summary>
        /// The item is enabled only for a single outgoing, shared, not-ignored file in a connected
        /// share; any failed check returns false.
        /// </summary>
        private bool CanShowCompareWithServer(IList<FileItem> items) {
            if (_m.PreRequisiteChecksFailed()) {
                return false;
            }

            // Exactly one item is needed; selecting two files, or none, disables the item.
            if (items.Count != 1) {
                return false;
            }

            // Shared items under one share root whose connection is down cannot be compared, so
            // the item is disabled.
            if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && !_m.AllAreConnected()) {
                return false;
            }

            // For example, one outgoing, shared, unignored file is enabled; the same selection
            // that is a folder fails AllAreFiles and is disabled.
            if (_m.AllAreOutgoing() && _m.AllAreShared() && _m.AllResourcesUnIgnored() && _m.AllAreFiles()) {
                return true;
            }

            return false;
        }


        private void DoComparWithServer(IntPtr hwnd, IList<FileItem> items) {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.COMPARE_PREV);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(monitorDialog);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor) {
                    try {
                        // All 100 work units go to the SubProgressMonitor handed to PreOp, which
                        // fills the out parameters, including the sandbox, used in the completion
                        // callback.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 100);
                        return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                    } finally {
                        monitor.Done();
                    }
                },
                new SCMDelegateInParms(items, monitorDialog.Dispatcher),
                
                delegate(SCMDelegateInParms inparms,
                         SCMDelegateOutParms outparms,
                         bool isCancelled,
                         Exception exception) {
                         // A cancelled run shows nothing: no error dialog and no compare.
                         if (isCancelled) {
                             return;
                         }
                         if (exception != null) {
                             // Errors are shown through the dispatcher captured in the in
                             // parameters.
                             ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, exception);
                             return;
                         }

                         // A null outparms, for example when PreOp returns null, ends the action
                         // silently.
                         if (inparms == null || outparms == null) {
                             return;
                         }

                         // Now do the compare with the server
                         ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate {
                             // Runs inside a non-blocking UI-dispatcher delegate; a null first
                             // path skips the compare.
                             if (inparms.Paths[0] == null) {
                                 return;
                             }

                             CompareWithUtility.Compare(outparms.Sandbox, inparms.Paths[0]);
                         });
                });
        }
    }
}
