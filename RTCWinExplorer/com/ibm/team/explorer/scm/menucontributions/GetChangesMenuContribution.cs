/*
 * Adds one accept entry to the explorer context menu and runs it on the selected files.
 * GetContributions stores the Memoizer that CanShowGetChanges reads, so it must be called before
 * the menu asks whether to show the entry. When the entry is chosen, DoGetChanges opens a
 * blocking, cancellable progress dialog over the explorer window and calls PreOp in the background
 * to resolve the sandbox and share directory. Its completion callback then shows any error, or
 * queues AcceptVersionablesHandler on the dialog's dispatcher with fixed accept preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.util;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.dilemmas;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.explorer.scm.menucontributions
{
    sealed class GetChangesMenuContribution
    {
        /// <summary>
        /// Assigned by GetContributions and read by CanShowGetChanges; it stays null until
        /// GetContributions runs.
        /// </summary>
        Memoizer _m;

        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            _m = m;
            var list = new List<ExplorerMenuItem>()
            {
                new ExplorerMenuItem(ScmWinExplorerResources.ACCEPT, MenuItemType.Menuitem, 
                    CanShowGetChanges, DoGetChanges, ScmWinExplorerResources.GetChangesHelp, 45,
                    ExplorerImageCollection.GetImagePath("accept-menu.ico"))                  
            };
            return list;
        }       
        
        /// <summary>
        /// The items argument is never read; the decision comes entirely from the memoizer's
        /// answers about the current selection.
        /// </summary>
        bool CanShowGetChanges(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed()) {
                return false;
            }
            // Items that are shared under one root but not all connected stay hidden even when
            // they are incoming, because the check below does not test connection.
            if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && !_m.AllAreConnected()) {
                return false;
            }
            if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && _m.AllAreIncoming()){ 
                return true;
            }

            // Mixed share roots, unshared items or items with nothing incoming all end here.
            return false;
        }

        void DoGetChanges(IntPtr hwnd, IList<FileItem> items)
        {        
            var progressDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.ACCEPT);
            // The dialog is created without an owner and then attached to the explorer window
            // handle passed in.
            WPFUtil.ParentToWin32Window(hwnd, progressDialog);
            var runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progressDialog)
            {
                IsBlocking = true,
                CanCancel = true
            };
            runner.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
            {
                try
                {
                    // All 100 reserved units go to the sub-monitor that PreOp reports into, and
                    // the finally block closes the monitor even if PreOp throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 100);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }

            },
            new SCMDelegateInParms(items, progressDialog.Dispatcher), delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception exception)
            {
                // A cancelled run shows nothing and accepts nothing.
                if (isCancelled)
                    return;

                if (exception != null)
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, exception);
                    return;
                }
                else if (inparms != null && outparms != null) {

                    // If either parameter object is null, no accept is queued and no error is
                    // shown; otherwise the accept is queued on the dialog's dispatcher.
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
                    {
                        AcceptScmPreferences acceptScmPreferences;
                        GetAcceptScmPrefs(out acceptScmPreferences);
                        // Only the selected paths are accepted, into the sandbox and share
                        // directory that PreOp returned.
                        var accParam = new AcceptParameters
                        {
                            sandbox = outparms.Sandbox,
                            shareDir = outparms.Sharedir,
                            versionables = inparms.Paths,
                            acceptScmPrefs = acceptScmPreferences
                        };
                        var acceptHandler = new AcceptVersionablesHandler(accParam);
                        acceptHandler.ExecuteCommandExplicitly(null);
                    });
                
                }

            });
        
        }

        /// <summary>
        /// Builds a new, fixed set of preferences on each accept; the last two arguments are the
        /// UnresolvedDilemmaUtils callbacks used for existing and for new unresolved changes.
        /// </summary>
        private static void GetAcceptScmPrefs(out AcceptScmPreferences acceptScmPreferences) {
            acceptScmPreferences =
                new AcceptScmPreferences(true,
                                (AcceptScmPreferences.PendingChangesOption)1,
                                true,
                                true,
                                (AskOnUnresolvedChanges)UnresolvedDilemmaUtils.ShowExistingUnresolvedMessageForAccept,
                                (AskOnUnresolvedChanges)UnresolvedDilemmaUtils.AskForNewUnresolvedChanges);
        }     
    }
}
