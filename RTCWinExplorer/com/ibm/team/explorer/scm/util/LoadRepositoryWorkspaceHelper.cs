/*
 * Runs the Explorer command that loads a repository workspace into a local sandbox. It first makes
 * sure a repository connection exists, and keeps offering to create one until one is registered or
 * the user cancels. It then shows a workspace picker seeded with a repository. The picked
 * workspace is wrapped, its repository is looked up again by URL, and the load wizard is started
 * with the optional sandbox path. Any failure in that last step goes to the exception handler,
 * with the parent as owner.
 */
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using System;
using System.Drawing;
using com.ibm.team.explorer.scm.resources;

namespace com.ibm.team.explorer.scm.util
{
	public sealed class LoadRepositoryWorkspaceHelper
	{
		/// <summary>
		/// Creates one shared instance on first use; the lock makes concurrent first calls agree on
		/// a single object.
		/// </summary>
		public static LoadRepositoryWorkspaceHelper DefaultInstance
		{
			get
			{
				lock (lockInstance)
				{
					if (instance == null)
					{
						instance = new LoadRepositoryWorkspaceHelper();
					}
					return instance;
				}
			}
		}

		private static volatile LoadRepositoryWorkspaceHelper instance = null;
		private static readonly object lockInstance = new object();

		public void LoadRepositoryWorkspace(DependencyObject parent)
		{
			LoadRepositoryWorkspace(parent, null);
		}

		/// <summary>
		/// sandbox may be null, as the one-argument overload passes it, and it is handed unchanged
		/// to the load wizard.
		/// </summary>
		public void LoadRepositoryWorkspace(DependencyObject parent, string sandbox)
		{
			ITeamRepository repo = null;
			ITeamRepository[] repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
			if (repos == null || repos.Length == 0)
			{
				repo = null;
				// Repeats until the client reports a registered repository. After each try that
				// leaves none registered, the warning lets the user try again or press Cancel.
				// Cancel leaves the loop with repo holding whatever the last creation call
				// returned.
				do
				{
					repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(parent);
					repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
					if (repos == null || repos.Length == 0)
					{
						string warning = ScmWinExplorerResources.No_Connected_Repositories;
						string[] buttonLabels = { SCMUIConstants.CREATE_NEW_REPO_ACTION, CommonMessages.CANCEL_BUTTON_NAME };

						BasicMessageDialog dialog = new BasicMessageDialog(parent,
							ScmWinExplorerResources.No_Connected_Repositories_Title, warning,
							SystemIcons.Warning, BasicMessageDialog.OK_Cancel,
							MessageBoxResult.Cancel, buttonLabels);
						WPFUtil.ShowModalDialog(dialog);
						MessageBoxResult status = dialog.Result;
						if (status == MessageBoxResult.Cancel)
						{
							break;
						}
					}
				} while (repos == null || repos.Length == 0);
			}
			else
			{
				// With several connections the first one seeds the picker, but the wizard later
				// uses the repository named by the dialog's SelectedRepository.
				repo = repos[0];
			}

			// With no repository the method ends quietly and shows no picker.
			if (repo != null)
			{
				WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(repo, true, false, true);
				WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(parent, dataContext);
				WPFUtil.ShowModalDialogOverridableByChildren(dialog);
				// DialogResult is a nullable bool, so only an explicit true continues; false or
				// null ends here.
				if (dialog.DialogResult == true)
				{
					BasicWorkspaceDetails selectedWs = dialog.SelectedWorkspace;
					if (selectedWs != null)
					{
						string str = dialog.SelectedRepository;
						WorkspaceWrapper selectedWorkspace = new WorkspaceWrapper(str, selectedWs.ItemId, selectedWs.Name, null, null, false);
						try
						{
							// get the selected repository for the selected workspace
							ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
							ITeamRepository selectedRepository = client.GetTeamRepository(selectedWorkspace.RepositoryURL);
							if (selectedRepository == null)
							{
								// A URL with no matching connection is thrown, so the catch below
								// reports it like any wizard failure.
								throw new UnknownRepositoryException(selectedWorkspace.RepositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
							}
							// Walk the user through the wizard
							LoadWizardData loadWizardData = new LoadWizardData(parent, selectedRepository, selectedWorkspace.ItemId, null, sandbox, LoadWizardData.LoadRepoOption.LOAD_NEW);
							loadWizardData.Show();
						}
						catch (Exception e)
						{
							ExceptionHandler.Handle(parent, ScmWinExplorerResources.Error_Loading_Workspace, e.Message, e);
						}
					}
				}
			}
		}
	}
}
