/*
 * First page of the basic-mode wizard that creates a work area and accepts a team invitation. The
 * user types a folder or browses to one, and the folder is stored in the shared wizard data. Each
 * text change updates the work-area validity flag and the Next and Finish buttons; Finish also
 * depends on flags set by the other pages. Next creates the folder if needed before moving on.
 * Finish runs the invitation acceptance held by the invite page, shows progress here, and returns
 * Cancel or Finish to the controller.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.help;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

using System.Windows.Forms;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.explorer.scm.wizards.createworkarea
{
	/// <summary>
	/// Interaction logic for BasicModeAcceptTeamInvitePage0.xaml
	/// </summary>
	public partial class BasicModeAcceptTeamInvitePage0 : RTCPage
	{
        private readonly BasicModeAcceptTeamInviteWizardData data;
		/// <summary>
		/// True only while the text box is non-empty; the path itself is not checked here.
		/// </summary>
		private bool validWorkArea = false;

		public BasicModeAcceptTeamInvitePage0(WizardController wizardController) : base(wizardController)
		{
			InitializeComponent();
			this.WindowTitle = ScmWinExplorerResources.Create_Work_Area_Title;
			this.TopStackPanel.PanelSummary = ScmWinExplorerResources.Create_Work_Area_Summary;
            // The as cast gives null when the controller's data is of another type.
            this.data = wizardController.WizardData as BasicModeAcceptTeamInviteWizardData;

            // Need to add this line because this page doesn't subclass WizardInputPage
            this.ButtonPanel.SetNavigationHandler(this);
            // As the first page it has no Back, and Finish stays off until all three validity
            // flags are set.
            this.ButtonPanel.EnableBackButton = false;
            this.ButtonPanel.EnableFinishButton = false;

            this.DataContext = this.data;

            AddContentToHelpPanel();
		}

		private void OnWorkAreaTextBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			this.validWorkArea = false;
			string txt = this.workareaTextbox.Text;
			if (!string.IsNullOrEmpty(txt))
			{
				this.validWorkArea = true;
                // An empty box clears only the validity flag and leaves the previously stored
                // WorkAreaString in place.
                this.data.WorkAreaString = txt;
			}

			ValidateInputs();
		}

		private void OnSelectWorkAreaButtonClick(object sender, RoutedEventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
            DialogResult dr = dialog.ShowDialog();
			if (dr == DialogResult.OK)
			{
				// Setting the text fires the text-changed handler, which stores the path and
				// revalidates.
				this.workareaTextbox.Text = dialog.SelectedPath;
			}
		}

		private void ValidateInputs()
		{
			this.data.ValidWorkAreaLocation = validWorkArea;
            this.ButtonPanel.EnableNextButton = validWorkArea;
            // Finish needs this page's flag plus the rule-file and invitation flags, which are set
            // elsewhere.
            this.ButtonPanel.EnableFinishButton = this.data.ValidRepositoryWorkspaceRuleFile 
                                            && this.data.ValidAcceptTeamInvite 
                                            && this.data.ValidWorkAreaLocation;
		}

		private void AddContentToHelpPanel()
		{
			base.Controller.HelpManager.CreateContextHelpActionHandler(this, this.Help_Button, Help_Panel);
			SimpleContextHelpSectionItem item = new SimpleContextHelpSectionItem(ScmWinExplorerResources.Create_Work_Area_Title, ScmWinExplorerResources.HELP_CONNECT_RTC);
            SimpleContextHelpControl control = new SimpleContextHelpControl();
			control.AddHelpSection(item);
			this.Help_Panel.SetHelpContent(control);
		}

		/// <summary>
		/// Creates workarea directory and go next page
		/// </summary>
		public override void GoNext()
		{
			// An existing folder is reused. If creation fails, the error is reported and the page
			// stays where it is.
			try
			{
				if (!Directory.Exists(data.WorkAreaString))
                    Directory.CreateDirectory(data.WorkAreaString);
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(ScmWinExplorerResources.Create_Work_Area_Title, e.Message, e);
				return;
			}
			
			// Go to next
			base.NavigationService?.Navigate(base.Controller.CreateNextPage(this));
		}

		public override void Finish()
		{
            // All navigation is turned off first, so the user cannot leave or finish again while
            // acceptance runs.
            this.ButtonPanel.EnableBackButton = false;
            this.ButtonPanel.EnableNextButton = false;
            this.ButtonPanel.EnableFinishButton = false;

			EmbeddedProgressViewer progressViewer = new EmbeddedProgressViewer(this.Block_Progress, true);
			data.Repository = data.AcceptTeamInvitePage1.InvitePage.AcceptTeamInvite(progressViewer);
            // A repository still in the CREATED state goes back to the controller as CANCEL. Any
            // other result, including null, goes back as FINISH with the same data.
            if (data.Repository != null && data.Repository.State == TeamRepositoryState.CREATED)
            {

                base.Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.CANCEL, this.data));

                return;

            }

			base.Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, this.data));
		}
	}
}
