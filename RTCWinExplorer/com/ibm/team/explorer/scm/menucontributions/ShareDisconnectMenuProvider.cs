/*
 * Adds Share and Disconnect entries to the Explorer context menu and runs each one as a chain of
 * progress-dialog operations. GetContributions stores the caller's Memoizer and returns the two
 * items, each bound to an enable check and an action delegate. The enable checks ask the Memoizer
 * about the current selection. Each action first runs PreOp in a blocking, cancellable runner to
 * resolve the selection's sandbox and paths, then posts a helper onto the dialog's dispatcher. The
 * Share helper shows the share wizard, runs the share in a second blocking runner and may offer to
 * deliver afterwards, while the Disconnect helper runs the disconnect directly and reports only
 * failures.
 */
namespace com.ibm.team.explorer.scm.menucontributions
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using System.Windows;

    using com.ibm.team.explorer.scm.data;
    using com.ibm.team.explorer.scm.resources;
    using com.ibm.team.explorer.scm.ui.util;
    using com.ibm.team.explorer.scm.util;

    using com.ibm.team.filesystem.rest.client.share;
    using com.ibm.team.filesystem.common.exceptions;

    using com.ibm.team.foundation.core.explorer.preferences;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.explorer.utils;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.wizards;
    using com.ibm.team.foundation.ui.wpf;

    using com.ibm.team.scm.ui;
    using com.ibm.team.scm.ui.operationparms;
    using com.ibm.team.scm.ui.util;
    using com.ibm.team.scm.workitem.data;
    using com.ibm.team.scm.workitem.util;

    internal sealed class ShareDisconnectMenuProvider
    {
        /// <summary>
        /// Menu group number given to both items so they sit together; it is static and shared by
        /// every instance.
        /// </summary>
        private static int grouping = 50;
        /// <summary>
        /// Selection memoizer saved by GetContributions and read by both enable checks, so
        /// GetContributions must run before either check or M is still null.
        /// </summary>
        private Memoizer M;

        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            M = m;
            // Each item pairs an enable check with an action that receives the window handle and
            // the selected items; both use the same grouping value.
            return new List<ExplorerMenuItem>
            {
                new ExplorerMenuItem(
                    ScmWinExplorerResources.SHARE,
                    MenuItemType.MENUITEM,
                    new ExplorerMenuItem.ShouldEnableHandler(CanShowShare),
                    DoShare,
                    ScmWinExplorerResources.SHARE_HELP,
                    ShareDisconnectMenuProvider.grouping,
                    ExplorerImageCollection.GetImagePath(ImageCollection.SHARE_MENUICON)
                ),
                new ExplorerMenuItem(
                    ScmWinExplorerResources.DISCONNECT,
                    MenuItemType.MENUITEM,
                    new ExplorerMenuItem.ShouldEnableHandler(CanShowDisconnect),
                    DoDisconnect,
                    ScmWinExplorerResources.DISCONNECT_HELP,
                    ShareDisconnectMenuProvider.grouping,
                    ExplorerImageCollection.GetImagePath(ImageCollection.DISCONNECT_MENUICON)
                )
            }; 
        }

        // Share
        private bool CanShowShare(IList<FileItem> items) 
        {
            // Share is enabled only when the prerequisite checks pass and the memoizer reports a
            // top-level item, an entirely unshared selection of folders only, and no .jazz
            // folders; any failed test disables it.
            if (M.PreRequisiteChecksFailed()) 
            {
                return false;
            }
            if (M.HasTopLevelItem() && M.AllAreUnShared() && 
                !M.HasDotJazzFolders() && M.AllAreFolders())
            {
                return true;
            }                
            return false;
        }

        private static void DoShare(IntPtr hwnd, IList<FileItem> items) 
        {
            // This dialog's dispatcher is put into the in-parameters and later used to show errors
            // and to post the share helper, so one dialog ties the UI steps together.
            ProgressMonitorDialog viewer =  new ProgressMonitorDialog(null, ScmWinExplorerResources.SHARE);
            OperationRunner < SCMDelegateInParms, SCMDelegateOutParms > runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer){IsBlocking  = true, CanCancel  = true};
            runner.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor){
                try
                {
                    // Background step: PreOp fills the out-parameters with the resolved sandbox,
                    // and Done in the finally ends the monitor even if PreOp throws.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            }, new SCMDelegateInParms(items, viewer.Dispatcher), delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, Boolean isCancelled, Exception e){
                // A cancel or an error stops the chain, with the error shown on the dialog's
                // dispatcher, and missing parameters end it silently.
                if (isCancelled)
                {
                    return;
                }
                if (e != null)
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, e);
                    return;
                }
                if (inparms == null || outparms == null ) 
                {
                    return;
                }
                // The wizard is modal, so it is posted to the UI dispatcher without blocking
                // instead of being shown inside this callback.
                ScmWinExplorerUtils.RunNonBlockingUiDelegate(viewer.Dispatcher, delegate()
                {
                    ShareHelper(inparms, outparms);
                });
            });
        }
 
        /// <summary>
        /// Builds the wizard input from the resolved sandbox and paths, shows it modally, and on
        /// acceptance starts the share with the roots the user kept.
        /// </summary>
        private static void ShareHelper(SCMDelegateInParms inparms, SCMDelegateOutParms outparms)
        {
            ShareWizardInput input = new ShareWizardInput();
            List<Pattern> defaultIgnorePatterns = new List<Pattern>();
            input.Sandbox = outparms.Sandbox;
            input.ShareRoots = inparms.Paths;
            input.SelectedShareRoots = inparms.Paths;
            // Ignore review is requested only when no paths were resolved; for example, one
            // selected folder gives Count 1 and ReviewIgnores false.
            input.ReviewIgnores = inparms.Paths.Count == 0;
            input.DefaultIgnoreList = defaultIgnorePatterns;
            // New components default to public visibility, and public scope is forced again on the
            // output after the wizard closes.
            input.SetComponentCreateVisibility = com.ibm.team.scm.common.VisibilityData.PUBLIC_SCOPE;
            input.ShareFolders = true;
            WizardDialogBox dlg = new WizardDialogBox(null, input);
            bool result = WPFUtil.ShowModalDialog(dlg).Value;
            ShareWizardOutput output = dlg.WizardOutput;

            // If cancelled, do nothing
            if (!result)
            {
                return;
            }

            // Replaces whatever visibility the wizard returned with public scope, passing null as
            // the second argument.
            output.NewComponentVisibility = new com.ibm.team.scm.common.SourceArtifactVisibility(com.ibm.team.scm.common.VisibilityData.PUBLIC_SCOPE, null); 

            ShareArguments args = new ShareArguments();
            args.Output = output;
            args.Sandbox = outparms.Sandbox;
            args.ShareSolution = false;
            // The roots come from the wizard output, not the original selection, so the delivery
            // prompt in ShareCompleted counts the folders the user kept.
            args.ShareRoots = output.ShareRoots;
        
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerResources.SHARE);
            OperationRunner<ShareArguments, ShareResultDTO> uiRunner = new OperationRunner<ShareArguments, ShareResultDTO>(viewer);
            uiRunner.IsBlocking = true;
            // Runs ShareOperation off the UI thread in a blocking runner with no cancel option,
            // then hands the result to ShareCompleted along with this dialog.
            uiRunner.Run(ShareOperation, args,
                         delegate(ShareArguments arguments, ShareResultDTO dto, Boolean isCancelled, Exception error) 
                         {
                             ShareCompleted( viewer, arguments, dto, isCancelled, error);
                         });
        }

        private static ShareResultDTO ShareOperation(ShareArguments args, IProgressMonitor monitor)
        {
            try
            {
                // Splits 100 work units: 90 go to the share through the sub monitor and the
                // finally adds the last 10, so a full run reaches 90 + 10 = 100.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.Sharing_Folder_Message, 100);
                Boolean profileMatched, autoMatched;
                com.ibm.team.scm.common.WorkspaceWorkingCopy wsDto;
                // The profile, auto-match and workspace outputs are required by the Share
                // signature but are not read here.
                return ShareDisconnectUtility.Share(args, out profileMatched, out autoMatched, out wsDto, new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        private static void ShareCompleted(ProgressMonitorDialog viewer, ShareArguments args, 
                                           ShareResultDTO result, Boolean isCancelled, Exception error)
        {
            // If cancelled return, do not bother doing anything else.
            if (isCancelled)
            {
                return;
            }

            // An out-of-sync workspace gets its own warning instead of the generic error dialog;
            // both paths end the flow without delivering.
            if (error != null)
            {
                if (error is WorkspaceOutofSyncException)
                {
                    FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                    return;
                }

                ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, error);
                return;
            }
                        

            // Delivery is offered only after a successful share and only when the DeliverWithShare
            // preference is set.
            RTCShellPreferencesManager preferences = RTCShellPreferencesManager.DefaultInstance;
            SourceControlPreferences scPrefs = preferences.GetSourceControlPreferences();
        
            // Only deliver if preferences indicate so
            if (scPrefs.DeliverWithShare)
            {
                MessageBoxResult hideMode;
                String message = ScmWinExplorerResources.ShareWithDeliverMessageOneFolder;
                // Picks the wording by root count: exactly one root keeps the single-folder
                // message, while two or more, or zero, switch to the many-folders text.
                if (args.ShareRoots.Count != 1) 
                {
                    message = ScmWinExplorerResources.ShareWithDeliverMessageManyFolders;
                }
                // Yes is the default button; any answer other than Yes skips delivery.
                hideMode = MessageDialog.YesNo(null, ScmWinExplorerResources.ShareWithDeliverTitle, message, MessageBoxResult.Yes, MessageBoxResult.No);

                if (hideMode == MessageBoxResult.Yes)
                {
                    // Copies the roots into an array in enumeration order for DeliverWithProgress;
                    // with roots A and B the array is [A, B].
                    String[] paths = new String[args.ShareRoots.Count];
                    int count = 0;
                    foreach(String s in args.ShareRoots)
                    {
                        paths[count++] = s;
                    }
                    DeliverScmParms deliverScmOptions;
                    DeliverWorkItemPreferences deliverWorkItemOptions;
                    GetDeliverOptions(out deliverScmOptions, out deliverWorkItemOptions);
                    DeliverAndAssociateWorkItem.DeliverWithProgress(args.Sandbox, paths, null, deliverScmOptions, deliverWorkItemOptions);
                }
            }
        }

        /// <summary>
        /// Builds delivery options: the SCM parameters are fixed, with false as the first argument
        /// and a prompt for pending changes, while the work item prompt follows the user's
        /// PromptWorkItem general preference.
        /// </summary>
        private static void GetDeliverOptions(out DeliverScmParms deliverScmOptions, out DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            RTCShellPreferencesManager preferences = RTCShellPreferencesManager.DefaultInstance;
            GeneralPreferences scmGeneralPrefs = preferences.GetGeneralPreferences();

            deliverScmOptions = new DeliverScmParms(false, DeliverScmParms.PendingChangesOption.PROMPT);
            deliverWorkItemOptions = new DeliverWorkItemPreferences(scmGeneralPrefs.PromptWorkItem);
        }       

        // Disconnect
        private bool CanShowDisconnect(IList<FileItem> items) 
        {
            // Same tests as CanShowShare, except that the selection must be entirely shared
            // instead of unshared.
            if (M.PreRequisiteChecksFailed()) 
            {
                return false;
            }
            if (M.HasTopLevelItem() && M.AllAreShared() && 
                !M.HasDotJazzFolders() && M.AllAreFolders())
            {
                return true;
            }
            return false;            
        }

        private static void DoDisconnect(IntPtr hwnd, IList<FileItem> items)
        {
            // Follows the same resolve-then-post pattern as DoShare; this progress dialog is
            // created with an empty title.
            ProgressMonitorDialog viewer =  new ProgressMonitorDialog(null, "" );
            OperationRunner < SCMDelegateInParms, SCMDelegateOutParms > runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer){IsBlocking  = true, CanCancel  = true};
            runner.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor){
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            }, new SCMDelegateInParms(items, viewer.Dispatcher), delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, Boolean isCancelled, Exception e){
                if (isCancelled)
                {
                    return;
                }
                if (e != null)
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, e);
                    return;
                }
                if (inparms == null || outparms == null ) 
                {
                    return;
                }
                // Posts the disconnect helper to the UI dispatcher once the selection's sandbox
                // and paths are resolved.
                ScmWinExplorerUtils.RunNonBlockingUiDelegate(viewer.Dispatcher , delegate()
                {
                    DisconnectHelper(inparms, outparms);
                });
            });
        }
            
        /// <summary>
        /// Disconnects the selected paths from the resolved sandbox with no wizard step, with
        /// solution handling turned off.
        /// </summary>
        private static void DisconnectHelper(SCMDelegateInParms inparms, SCMDelegateOutParms outparms)
        {
            DisconnectArguments args = new DisconnectArguments();
            args.IncludesSolution = false;
            args.Sandbox = outparms.Sandbox;
            args.ShareRoots = inparms.Paths;
            
            ProgressMonitorDialog dlg = new ProgressMonitorDialog(null, ScmWinExplorerResources.DISCONNECT);
            OperationRunner<DisconnectArguments, Object> uiRunner = new OperationRunner<DisconnectArguments, object>(dlg);
            uiRunner.IsBlocking = true;
            // Blocking runner with no cancel option; completion goes to DisconnectCompleted
            // together with this dialog.
            uiRunner.Run(DisconnectOperation,
                         args, delegate(DisconnectArguments args_inner, Object o, Boolean isCancelled, Exception error) 
                               { DisconnectCompleted(dlg, args_inner, o, isCancelled, error); });
        }

        private static Object DisconnectOperation(DisconnectArguments args, IProgressMonitor monitor)
        {
            try
            {
                // Uses the same 90 + 10 split of 100 units as ShareOperation; the disconnect
                // result is passed through unchanged to the completion callback.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.DISCONNECT, 100);
                return ShareDisconnectUtility.Disconnect(args, new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// Success ends quietly; only failures produce UI.
        /// </summary>
        private static void DisconnectCompleted(ProgressMonitorDialog dlg, DisconnectArguments args, 
                                                Object o, Boolean isCancelled, Exception error)
        {
            // If cancelled return, do not bother doing anything else.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                if (error is WorkspaceOutofSyncException)
                {
                    // Invoke runs the out-of-sync warning synchronously on the dialog's dispatcher
                    // thread before this method returns.
                    dlg.Dispatcher.Invoke(new ThreadStart(delegate() 
                        { FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException); }));
                    return;
                }

                ScmWinExplorerUtils.CreateAndShowErrorDialog(dlg.Dispatcher, error);
            }
        }



    }

}
