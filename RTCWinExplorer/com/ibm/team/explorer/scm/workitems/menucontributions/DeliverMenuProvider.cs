using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.ui;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.explorer.scm.workitems.util;
using com.ibm.team.explorer.scm.workitems.provider;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.foundation.core.explorer.preferences;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    internal class DeliverMenuProvider
    {
        /// <summary>
        /// Same label, icon and grouping 52 as the Check-in and Deliver item.
        /// </summary>
        private static int grouping = 52;

        private Memoizer M;

        public System.Collections.Generic.ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            M = m;

            return new List<ExplorerMenuItem>(){
            new ExplorerMenuItem(ScmWinExplorerWorkItemResources.DELIVER,
            MenuItemType.MenuAction,
            new ExplorerMenuItem.ShouldEnableHandler(CanShowDeliver),
            new ExplorerMenuItem.DoActionHandler(DoDeliver),
            ScmWinExplorerWorkItemResources.DELIVER_HELP,
            grouping,
            ExplorerImageCollection.GetImagePath(ImageCollection.DELIVER_MENUICON))
            };
        }

        /// <summary>
        /// Called to see if the "Deliver" menu should be enabled.
        /// Returns true if one or more items are selected, there is a current sandbox, the sandbox has
        /// deliver targets and all items are shared with the same share root and none are dirty, and either
        /// all are folders, none are symlinks and none are structurally unresolved,
        /// or otherwise all are outgoing.
        /// </summary>
        /// <param name="items">User selections</param>
        /// <returns>False if the menu is not to be displayed, else true.</returns>
        internal bool CanShowDeliver(IList<FileItem> items)
        {
            // An empty selection or no current sandbox disables the item before any memoizer
            // query.
            if (items.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(ScmWinExplorerUtils.GetCurrentSandbox()))
            {
                return false;
            }
            // The symlink test is part of this condition. A folder selection containing a symlink
            // therefore falls to the else branch, where all items must be outgoing.
            if (M.AllAreFolders() && M.NoneAreSymlinks())
            {
                // Dirty items block this item in both branches, the opposite of Check-in and
                // Deliver, which requires them.
                if (M.AllAreShared() && M.AllHaveSameShareRoot() && M.NoneAreStructurallyUnresolved() && M.NoneAreDirty() && M.SandboxHasDeliverTargets())
                {
                    return true;
                }
            }
            else if (M.AllAreShared() && M.AllHaveSameShareRoot() && M.AllAreOutgoing() && M.NoneAreDirty() && M.SandboxHasDeliverTargets())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Implements the Deliver action
        /// The action is done in a separate thread so the UI is not blocked
        /// Result is returned in the onCompletion/RunCompleted.
        /// If an error occurs, display an error msg, otherwise launch the deliver UI.
        /// <required>Each item represents a "deliverable" file item</required>
        /// </summary>
        /// <param name="hwnd">Window handle of the parent window, obtained for each menu handler</param>
        /// <param name="items">User selections, obtained for each menu handler</param>
        internal static void DoDeliver(IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.DELIVERING_CHANGES);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> or = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer);
            or.IsBlocking = true;
            or.CanCancel = true;

            or.Run(
                // operation
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
                {
                    return ScmWinExplorerUtils.PreOp(inparms, monitor);
                },
                    new SCMDelegateInParms(items, viewer.Dispatcher),
                    // action to be taken upon completion
                    delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                    {
                        // On cancel, nothing further happens: no error dialog, no preferences, no
                        // UI.
                        if (isCancelled)
                        {
                            return;
                        }
                        if (e != null)
                        {
                            ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, e);
                        }
                        else
                        {
                            // A missing input or result ends the action silently.
                            if (inparms == null || outparms == null) return;

                            // Set the deliver preferences
                            SetDeliverScmPrefs();

                            // Launch the Deliver UI
                            ScmWinExplorerUtils.RunNonBlockingUiDelegate(viewer.Dispatcher, new ThreadStart(delegate
                            {
                                // The deliver UI runs through RunNonBlockingUiDelegate on the
                                // progress dialog's dispatcher, with the sandbox from the pre-op
                                // and the selected paths.
                                DeliverAndAssociateWorkItem.DeliverWithProgress(outparms.Sandbox, inparms.Paths.ToArray());
                            }));
                        }
                    });
        }

        private static void SetDeliverScmPrefs()
        {
            RTCShellPreferencesManager pref = RTCShellPreferencesManager.DefaultInstance;
            GeneralPreferences generalPreferences = pref.GetGeneralPreferences();
            SourceControlPreferences sourceControlPreferences = pref.GetSourceControlPreferences();
            // Pre-op completed successfully.
            // put the information in the appropriate pref sevce.

            DeliverScmPrefs.DefaultInstance.WarnForExtraFiles = sourceControlPreferences.WarnForMoreDeliverOrAccept;
            DeliverWorkItemPrefs.DefaultInstance.AskForWorkItems = generalPreferences.PromptWorkItem;
        }
    }
}
