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
    /// <summary>
    /// Contains the menu items that are provided by the SCM Work Item Extensions.
    /// </summary>
    internal class CheckInDeliverMenuProvider
    {
        /// <summary>
        /// This item shares label, icon and grouping 52 with the Deliver item of
        /// DeliverMenuProvider.
        /// </summary>
        private static int grouping = 52;

        private Memoizer M;

        /// <summary>
        /// Returns the menu items that SCM Work Item Extensions provides for SCM components and files
        /// </summary>
        /// <param name="m">Memoizer obtained from the manager</param>
        /// <returns>The menu items</returns>
        public System.Collections.Generic.ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            // M is replaced on every call, so the enable check uses the memoizer from the latest
            // GetContributions.
            M = m;

            return new List<ExplorerMenuItem>(){
            new ExplorerMenuItem(ScmWinExplorerWorkItemResources.DELIVER,
            MenuItemType.MenuAction,
            new ExplorerMenuItem.ShouldEnableHandler(CanShowCheckInDeliver),
            new ExplorerMenuItem.DoActionHandler(DoCheckInDeliver),
            ScmWinExplorerWorkItemResources.DELIVER_HELP,
            grouping,
            ExplorerImageCollection.GetImagePath(ImageCollection.DELIVER_MENUICON))
            };
        }
        /// <summary>
        /// Called to see if the "Check-in and Deliver" menu should be enabled.
        /// Returns true if one or more items are selected, there is a current sandbox, the sandbox has
        /// deliver targets and all items are shared with the same share root, and either
        /// all are folders, none are symlinks and all are structurally unresolved or dirty,
        /// or not all are folders and all are dirty.
        /// </summary>
        /// <param name="items">User selections</param>
        /// <returns>False if the menu is not to be displayed, else true.</returns>
        public bool CanShowCheckInDeliver(IList<FileItem> items)
        {
            // The cheap checks run first: an empty selection or no current sandbox disables the
            // item before any memoizer query.
            if (items.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(ScmWinExplorerUtils.GetCurrentSandbox()))
            {
                return false;
            }
            // A mixed selection of files and folders fails AllAreFolders and goes to the else
            // branch, where every item must be dirty.
            if (M.AllAreFolders())
            {
                if (M.AllAreShared() && M.AllHaveSameShareRoot() && M.NoneAreSymlinks())
                {
                    // Folders qualify when they are structurally unresolved or dirty. Deliver
                    // targets are checked only after that.
                    if (M.AllAreStructurallyUnresolved() || M.AllAreDirty())
                    {
                        if (M.SandboxHasDeliverTargets())
                        {
                            return true;
                        } 
                    }
                }
            }
            else if (M.AllAreShared() && M.AllHaveSameShareRoot() && M.AllAreDirty() && M.SandboxHasDeliverTargets())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Implements the Check-in and Deliver action
        /// The action is done in a separate thread so the UI is not blocked
        /// Result is returned in the onCompletion/RunCompleted.
        /// If an error occurs, display an error msg, otherwise launch the check-in and deliver UI.
        /// <required>Each item represents a "check-in-deliverable" file item</required>
        /// </summary>
        /// <param name="hwnd">Window handle of the parent window, obtained for each menu handler</param>
        /// <param name="items">User selections, obtained for each menu handler</param>        
        public void DoCheckInDeliver(IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.DELIVER);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> or = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer);
            // The pre-op runs behind a cancellable progress dialog, with the selection and the
            // dialog's dispatcher as input.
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
                        // On cancel, no error, preference change or UI follows.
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
                            // A missing input or result ends the action silently, without setting
                            // preferences.
                            if (inparms == null || outparms == null) return;
                            // Set the check-in and deliver preferences
                            SetCheckinDeliverScmPrefs();

                            // Launch the Deliver UI
                            ScmWinExplorerUtils.RunNonBlockingUiDelegate(viewer.Dispatcher, new ThreadStart(delegate
                            {
                                // The sandbox and share directory come from the pre-op result. The
                                // paths come from the input built from the selection.
                                CheckInDeliverUtility.CheckInAndDeliver(outparms.Sandbox, outparms.Sharedir,inparms.Paths.ToArray());
                            }));
                        }
                    }
                    );
        }

        /// <summary>
        /// Unlike SetDeliverScmPrefs, this also copies the check-in comment prompt setting.
        /// </summary>
        private static void SetCheckinDeliverScmPrefs()
        {
            RTCShellPreferencesManager pref = RTCShellPreferencesManager.DefaultInstance;
            SourceControlPreferences sourceControlPreferences = pref.GetSourceControlPreferences();
            GeneralPreferences generalPreferences = pref.GetGeneralPreferences();
            // Pre-op completed successfully.
            // put the information in the appropriate pref sevce.
            ChangeSetCheckinParms.DefaultInstance.AskForCheckinComment = sourceControlPreferences.PromptCheckinComment;
            DeliverScmPrefs.DefaultInstance.WarnForExtraFiles = sourceControlPreferences.WarnForMoreDeliverOrAccept;
            DeliverWorkItemPrefs.DefaultInstance.AskForWorkItems = generalPreferences.PromptWorkItem;
        }
    }
}
