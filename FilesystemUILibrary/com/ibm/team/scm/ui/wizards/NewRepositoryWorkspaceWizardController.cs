/*
 * Show runs the steps in order: it gets a repository, lets the user pick a stream, asks for a
 * workspace name and a target folder, runs Create under a progress operation, and finally hands
 * the new workspace to LoadWizardData. The repository is the first logged-in one, or a new
 * connection made through the login dialog. Any cancel returns before anything is created. The
 * folder is the given sandbox's DisplayName, or else is chosen in a folder browser.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    /// <summary>
    /// Creates a repository workspace from a stream the user picks (with the stream's components, under the
    /// name the user gives) and loads it into the sandbox folder, given or asked.
    /// </summary>
    public class NewRepositoryWorkspaceWizardController
    {
        private readonly DependencyObject parent;
        private readonly SandboxWorkingCopy sandbox;
        private string componentsVisibility;

        public NewRepositoryWorkspaceWizardController(DependencyObject parent)
            : this(parent, null)
        {
        }

        public NewRepositoryWorkspaceWizardController(DependencyObject parent, SandboxWorkingCopy sandbox)
        {
            this.parent = parent;
            this.sandbox = sandbox;
        }

        /// <summary>The read scope of components created with the workspace (VisibilityData).</summary>
        public void SetComponentsVisibilityAtCreate(string scope)
        {
            componentsVisibility = scope;
        }

        public void Show()
        {
            // The fallback lets a user with no logged-in connection create one. A null result
            // means that dialog was cancelled.
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories().FirstOrDefault(r => r.State == TeamRepositoryState.STATE_LOGGED_IN)
                ?? RepositoryConnectionUtils.CreateNewRepositoryConnection(parent);
            if (repository == null)
            {
                return;
            }
            // The picked entry is treated as the stream whose components seed the new workspace.
            WorkspaceStreamPickerDialog picker = new WorkspaceStreamPickerDialog(parent, new WorkspaceStreamPickerDataContext(repository, false, true, false));
            if (WPFUtil.ShowModalDialog(picker) != true || picker.SelectedWorkspace == null)
            {
                return;
            }
            // The proposed name is the stream name plus " Workspace", so stream "Main" suggests
            // "Main Workspace".
            InputDialog name = new InputDialog(parent, ScmUILibraryCommonMessages.NewWorkspaceTitle, ScmUILibraryCommonMessages.NewWorkspaceName, picker.SelectedWorkspace.Name + " Workspace");
            // AskFolder runs before the name dialog is shown, so the folder browser appears first.
            // Cancelling it still shows the name dialog, and Show returns afterwards.
            string folder = sandbox == null ? AskFolder() : sandbox.DisplayName;
            if (WPFUtil.ShowModalDialog(name) != true || folder == null)
            {
                return;
            }
            WorkspaceDTO created = null;
            // The created workspace is only set inside the operation, and loading happens only
            // when the operation reports success.
            if (OperationUtil.Run(ScmUILibraryCommonMessages.NewWorkspaceTitle, ScmUILibraryCommonMessages.NewWorkspaceError,
                monitor => created = Create(repository, picker.SelectedWorkspace.ItemId, name.Value, monitor)))
            {
                // A null component list makes the load fetch and load every component of the new
                // workspace.
                new LoadWizardData(parent, repository, created.Workspace.ItemId, null, folder, LoadWizardData.LoadRepoOption.LOAD_NEW).Show();
            }
        }

        /// <returns>the new repository workspace, seeded with the components of the stream</returns>
        public WorkspaceDTO Create(ITeamRepository repository, string streamItemId, string workspaceName, IProgressMonitor monitor)
        {
            // The monitor's work is split 30 for reading the stream's components and 70 for
            // creating the workspace.
            Component[] components = ScmClient.DefaultInstance.GetComponentsByWorkspace(repository, streamItemId, new SubProgressMonitor(monitor, 30));
            // The stream is passed as a Workspace that carries only its item ID.
            Workspace stream = new Workspace { ItemId = streamItemId };
            return ScmClient.DefaultInstance.CreateWorkspace(repository, workspaceName, null, stream, components.Select(c => c.ItemId).ToList(), new SubProgressMonitor(monitor, 70));
        }

        private static string AskFolder()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = ScmUILibraryCommonMessages.NewWorkspaceFolder })
            {
                // Null is returned for any result other than OK.
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }
    }
}
