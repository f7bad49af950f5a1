/*
 * Runs the share-a-folder-to-Jazz flow for one singleton helper. ShareToJazz collects a folder,
 * sandbox and wizard choices and stores them in instance fields. It then runs ShareOperation on a
 * blocking OperationRunner, with ShareCompleted as the completion callback. ShareOperation
 * switches to the chosen sandbox, rejects a folder that is already shared, and calls
 * ShareDisconnectUtility.Share, whose out values are kept in fields for ShareCompleted to read.
 * ShareCompleted refreshes views, reports errors, signals that the sandbox switch is complete,
 * raises the folders-shared event and may offer a deliver. Because the three methods hand state
 * along through fields, they depend on being called in that order.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using com.ibm.team.explorer.scm.resources;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.explorer.scm.util
{
    /// <summary>
    /// Utility class for sharing
    /// </summary>
    public sealed class ShareToJazzHelper
    {
        /// <summary>
        /// Created lazily by DefaultInstance; every caller shares this one object and the share
        /// state held in its fields.
        /// </summary>
        private static ShareToJazzHelper instance = null;
        private static object lockInstance = new Object();

        private string shareFolder;
        private string sandbox;
        private string oldSandbox;
        private bool newComponentCreated = false;
        private bool newWorkspaceCreated = false;
        private bool switchSandbox = false;

        private WorkspaceWorkingCopy shareToNewComponentWorkspace = null;
        private DependencyObject parent;
        private ShareArguments shareArguments;

        public static ShareToJazzHelper DefaultInstance
        {
          get
          {
            // The lock makes sure that threads reading the property for the first time at the same
            // moment still create only one instance.
            lock(lockInstance)
            {
              if (instance == null)
              {
                instance = new ShareToJazzHelper();
              }
            }

            return instance;
          }
        }
        
        public void ShareToJazz(DependencyObject parent)
        {
            // Kept so that CanSwitchSandbox can compare the sandbox that was current before the
            // share with the sandbox the user picks.
            oldSandbox = SyncCache.Instance.CurrentSandbox == null ? null : SyncCache.Instance.CurrentSandbox.DisplayName;
            this.parent = parent;
            ChooseShareFolder chooseShareFolder = new ChooseShareFolder(parent);
            WPFUtil.ShowModalDialog(chooseShareFolder);
            shareFolder = chooseShareFolder.ShareFolder;
            // An empty folder means the chooser was dismissed, so the method returns before any
            // wizard or share work starts.
            if (string.IsNullOrEmpty(shareFolder))
            {
                return;
            }
            // The normalized path is used from here on, both as the share root and for the
            // already-shared check in ShareOperation.
            shareFolder = ResilientPath.GetResilientPath(shareFolder);
            sandbox = chooseShareFolder.SelectedSandbox;
            if (string.IsNullOrEmpty(sandbox))
            {
                return;
            }

            List<string> shareRoots = new List<string>();
            shareRoots.Add(shareFolder);
            List<Pattern> defaultIgnoreList = new List<Pattern>();
            ShareWizardInput shareWizardInput = new ShareWizardInput();
            shareWizardInput.Sandbox = sandbox;
            shareWizardInput.ShareRoots = shareRoots;
            shareWizardInput.SelectedShareRoots = shareRoots;
            // shareRoots always holds exactly one folder at this point, so ReviewIgnores is always
            // false here.
            shareWizardInput.ReviewIgnores = shareRoots.Count == 0;
            shareWizardInput.DefaultIgnoreList = defaultIgnoreList;

            shareWizardInput.SetComponentCreateVisibility = VisibilityData.PUBLIC_SCOPE;
            shareWizardInput.ShareFolders = true;
            
            WizardDialogBox wizardDialogBox = new WizardDialogBox(null, shareWizardInput);
            bool? success = WPFUtil.ShowModalDialogOverridableByChildren(wizardDialogBox);
            // A false dialog result means the wizard was cancelled, and nothing is shared.
            if (!success.Value)
            {
                return;
            }
            ShareWizardOutput output = wizardDialogBox.WizardOutput;
            // Component visibility is forced to public scope whatever the wizard returned,
            // matching the SetComponentCreateVisibility given to it.
            output.NewComponentVisibility = new SourceArtifactVisibility(VisibilityData.PUBLIC_SCOPE, null);

            shareArguments = new ShareArguments();
            shareArguments.Output = output;
            shareArguments.Sandbox = sandbox;
            shareArguments.ShareSolution = false;
            shareArguments.ShareRoots = output.ShareRoots;

            // Reset on each call because the field lives on the singleton and would otherwise keep
            // the value from an earlier share.
            switchSandbox = false;
            if (FilesystemClientUIEnvironment.CurrentSandboxHelper.CanSwitchSandbox(null, oldSandbox, sandbox))
            {
                switchSandbox = true;
            }

            // If the helper refuses the sandbox switch, the share ends silently without running
            // ShareOperation.
            if (!switchSandbox)
            {
                return;
            }

            IProgressViewer viewer = new ProgressMonitorDialog(parent, ScmWinExplorerResources.SHARE);
            OperationRunner<object, ShareResultDTO> runner = new OperationRunner<object, ShareResultDTO>(viewer);
            // ShareCompleted is passed the operation's result, a cancel flag and any error.
            runner.IsBlocking = true;
            runner.Run(ShareOperation, new Object(), ShareCompleted);
        }

        private ShareResultDTO ShareOperation(object input, IProgressMonitor monitor)
        {
            try
            {
                // The 100 work units are split as 25 for the switch, 5 for the property lookup, 50
                // for the share and 10 in the finally block, leaving 10 units unused before Done.
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.SHARING_SELECTED, 100);

                if (switchSandbox)
                {
                    FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandbox(sandbox, false, new SubProgressMonitor(monitor, 25));
                    ResourcePropertiesDTO rpDTO = FilesystemClient.DefaultInstance.
                    GetResourceProperties(sandbox, shareFolder,
                        new SubProgressMonitor(monitor, 5));
                    // A folder that is already under source control raises an error naming its
                    // component, so Share is never called for it.
                    if (rpDTO.Shared)
                    {
                        String cName = rpDTO.Share.ComponentName;
                        TeamRepositoryException exception = new TeamRepositoryException(
                            String.Format(ScmWinExplorerResources.ALREADY_SHARED_ERROR, shareFolder, cName));
                        throw exception;
                    }

                    // The out values are stored in fields so that ShareCompleted, which receives
                    // only the result, can decide which views to refresh.
                    return ShareDisconnectUtility.Share(shareArguments, out newComponentCreated, out newWorkspaceCreated, out shareToNewComponentWorkspace, new SubProgressMonitor(monitor, 50));
                }
                return null;
            }
            finally
            {
                // Runs on success and on exception alike, so the monitor is always closed.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        private void ShareCompleted(object input, ShareResultDTO result, bool isCancelled, Exception error)
        {
            // Views are refreshed before the error checks, so a created workspace or component
            // appears even when the share fails afterwards. A new workspace refresh takes
            // precedence over a new component refresh.
            if (newWorkspaceCreated)
            {
                RefreshMyWorkspaces();
            }
            else if(newComponentCreated)
            {
                RefreshWorkspaceWithNewComponent(shareToNewComponentWorkspace);
            }
            // shareArguments.Output is always set by ShareToJazz, so a null result is treated as a
            // failure along with cancellation or an error.
            if (isCancelled || (shareArguments.Output != null && result == null) || error != null)
            {
                if (error != null)
                {
                    if (error is WorkspaceOutofSyncException)
                    {
                        FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                    }
                    else
                    {
                        ExceptionHandler.Handle(ScmWinExplorerResources.SHARE, ScmWinExplorerResources.ERROR_SHARING, error);
                    }
                }
                // SwitchSandboxCompleted is called on both the failure path and the success path,
                // pairing it with the SwitchSandbox call in ShareOperation.
                FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandboxCompleted(shareArguments.Sandbox);
                return;
            }

            FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandboxCompleted(shareArguments.Sandbox);

            List<String> shareRoots = new List<String>();
            // The roots are copied into a new list before they are handed to the event.
            shareRoots.AddRange(shareArguments.ShareRoots);
            ScmEventMediator.DefaultInstance.OnFoldersShared(shareArguments.Sandbox, shareRoots);

            RTCShellPreferencesManager manager = RTCShellPreferencesManager.DefaultInstance;
            SourceControlPreferences scPreferences = manager.GetSourceControlPreferences();
            if (scPreferences.DeliverWithShare)
            {
                DeliverScmParms deliverScmOptions;
                DeliverWorkItemPreferences deliverWorkItemOptions;
                GetDeliverPrefs(out deliverScmOptions, out deliverWorkItemOptions);

                String message = ScmWinExplorerResources.ShareWithDeliverMessageOneFolder;
                // The message depends on the root count: one root picks the one-folder text, while
                // zero or two or more roots pick the many-folders text.
                if (shareArguments.ShareRoots.Count != 1)
                {
                    message = ScmWinExplorerResources.ShareWithDeliverMessageManyFolders;
                }
                MessageBoxResult result2 = MessageDialog.YesNo(this.parent, ScmWinExplorerResources.ShareWithDeliverTitle, message, MessageBoxResult.Yes, MessageBoxResult.No);
                if (result2 == MessageBoxResult.Yes)
                {
                    IList<String> selectedFolders = shareArguments.ShareRoots;
                    // The roots are copied into an array because DeliverWithProgress takes a
                    // string array.
                    String[] roots = new String[selectedFolders.Count];
                    int count = 0;
                    foreach (String folder in selectedFolders)
                    {
                        roots[count++] = folder;
                    }
                    DeliverAndAssociateWorkItem.DeliverWithProgress(shareArguments.Sandbox, roots, null, deliverScmOptions, deliverWorkItemOptions);
                }
            }
            // Refreshes the Explorer attributes for the current sandbox's display name, so that
            // the newly shared folders show their updated state.
            Shell32.RefreshFolderAttributesInExplorer(SyncCache.Instance.CurrentSandbox.DisplayName);
        }

        private static void GetDeliverPrefs(out DeliverScmParms deliverScmOptions, out DeliverWorkItemPreferences deliverWorkItemOptions)
        {
            RTCShellPreferencesManager manager = RTCShellPreferencesManager.DefaultInstance;
            GeneralPreferences genPreferences = manager.GetGeneralPreferences();

            // Deliver settings use the NoPendingChanges option, and whether to prompt for a work
            // item comes from the general preferences.
            deliverScmOptions = new DeliverScmParms(false, DeliverScmParms.PendingChangesOption.NoPendingChanges);
            deliverWorkItemOptions = new DeliverWorkItemPreferences(genPreferences.PromptWorkItem);
        }

        /// <summary>
        /// Updates all the views to show new component and make it active in Pending Changes view
        /// </summary>
        private void RefreshWorkspaceWithNewComponent(WorkspaceWorkingCopy shareToNewComponentWorkspace)
        {
            // The workspace passed in is the one returned by Share through its out value.
            ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(shareToNewComponentWorkspace);
        }

        /// <summary>
        /// Updates all the views to show the new workspace
        /// </summary>
        private void RefreshMyWorkspaces()
        {
            ScmEventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed();
        }
    }
}
