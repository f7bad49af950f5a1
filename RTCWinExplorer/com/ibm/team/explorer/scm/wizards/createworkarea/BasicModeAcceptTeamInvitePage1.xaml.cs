/*
 * Second page of the basic-mode work-area wizard, hosting the team invitation control. Status
 * events from that control switch Next on or off, show or clear the error line, and set the
 * invitation validity flag in the shared wizard data. A FinalButtonStatus change notification from
 * that data also makes the page check Finish again. Finish runs the invitation acceptance with
 * progress shown on this page and reports Cancel or Finish to the controller, just as the first
 * page does.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.help;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.process.ui.events;
using com.ibm.team.repository.common;
using com.ibm.team.explorer.scm.resources;
using System.ComponentModel;

namespace com.ibm.team.explorer.scm.wizards.createworkarea
{
	/// <summary>
	/// Interaction logic for BasicModeAcceptTeamInvitePage1.xaml
	/// </summary>
	public partial class BasicModeAcceptTeamInvitePage1 : RTCPage
	{	
        private readonly BasicModeAcceptTeamInviteWizardData data;

		public BasicModeAcceptTeamInvitePage1(WizardController wizardController) : base(wizardController)
		{
			InitializeComponent();
            this.data = wizardController.WizardData as BasicModeAcceptTeamInviteWizardData;

            // Need to add this line because BasicModeAcceptTeamInvitePage1.cs doesn't subclass WizardInputPage
            this.ButtonPanel.SetNavigationHandler(this);

            this.InvitePage.InitializePage(this, false);
			// Back stays on so the user can return to the work-area page.
			this.ButtonPanel.EnableBackButton = true;

			AddContentToHelpPanel();
			InitializeEvents();
		}

		private void OnAcceptTeamInviteStatusChangeEvent(object sender, AcceptTeamInvitePageEventArgs e)
		{
            // EVERYTHING_OKAY and FINISH_ENABLED are handled the same way; any other id shows its
            // message and turns Next off.
            if (e.id.Equals(AcceptTeamInvitePageErrorID.EVERYTHING_OKAY))
            {
                this.TopStackPanel.ClearError();
                this.ButtonPanel.EnableNextButton = true;
                this.data.ValidAcceptTeamInvite = true;
            }
            else if (e.id.Equals(AcceptTeamInvitePageErrorID.FINISH_ENABLED))
            {
                this.TopStackPanel.ClearError();
                this.ButtonPanel.EnableNextButton = true;
                this.data.ValidAcceptTeamInvite = true;
            }
            else
            {
                this.TopStackPanel.OnError(e.message);
                this.ButtonPanel.EnableNextButton = false;
                this.data.ValidAcceptTeamInvite = false;
            }

            // Finish is checked again after every status event so that it follows the new
            // invitation flag.
            ValidateInputs();
		}

		private void ValidateInputs()
		{
            // Uses the same three-flag rule as the first page, read from the shared data, so a
            // flag set on either page counts toward Finish.
            this.ButtonPanel.EnableFinishButton = this.data.ValidRepositoryWorkspaceRuleFile 
                                            && this.data.ValidAcceptTeamInvite 
                                            && this.data.ValidWorkAreaLocation;
		}

		private void OnWizardDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the FinalButtonStatus notification triggers this check; other property changes
			// are ignored.
			if (e.PropertyName == "FinalButtonStatus")
			{
                ValidateInputs();
			}
		}

        private void InitializeEvents()
        {
            this.InvitePage.AcceptTeamInviteStatusChangeEvent += new System.EventHandler<AcceptTeamInvitePageEventArgs>(OnAcceptTeamInviteStatusChangeEvent);
            // When the wizard data is not the expected type, no property-change subscription is
            // made.
            if (this.data != null)
                this.data.PropertyChanged += new PropertyChangedEventHandler(OnWizardDataPropertyChanged);
        }

		private void AddContentToHelpPanel()
		{
			base.Controller.HelpManager.CreateContextHelpActionHandler(this, this.Help_Button, Help_Panel);
			SimpleContextHelpSectionItem item = new SimpleContextHelpSectionItem(ScmWinExplorerResources.Connect_RTC_Page1_HelpMessage2, ScmWinExplorerResources.HELP_ACCEPT_TEAM_INVITE);
            SimpleContextHelpControl control = new SimpleContextHelpControl();
			control.AddHelpSection(item);
			this.Help_Panel.SetHelpContent(control);
		}

		public override void GoNext()
		{
            base.NavigationService?.Navigate(base.Controller.CreateNextPage(this));
		}
		public override void Finish()
		{
            // Navigation is turned off before acceptance starts so it cannot be started twice or
            // left part way.
            this.ButtonPanel.EnableBackButton = false;
            this.ButtonPanel.EnableNextButton = false;
            this.ButtonPanel.EnableFinishButton = false;

			EmbeddedProgressViewer progressViewer = new EmbeddedProgressViewer(this.Block_Progress, true);
			// The repository returned by the invite control, reached through the shared data, is
			// stored before the result is chosen.
			data.Repository = data.AcceptTeamInvitePage1.InvitePage.AcceptTeamInvite(progressViewer);

			// A repository left in the CREATED state ends the wizard as CANCEL; any other result,
			// null included, ends it as FINISH.
			if (data.Repository != null && data.Repository.State == TeamRepositoryState.CREATED)
			{
				base.Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.CANCEL, this.data));
                return;
			}
			base.Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, this.data));
		}
	}
}
