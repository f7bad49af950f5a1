/*
 * Third wizard page for accepting a team invitation, where the user may choose a local load rule
 * file. Typing a path or browsing to one stores an existing file's path in the shared
 * BasicModeAcceptTeamInviteWizardData. The Finish button never depends on that file, only on three
 * validity flags set elsewhere. It is recomputed at construction, on every text change and
 * whenever the data object raises "FinalButtonStatus". Finish accepts the invitation through the
 * first page's InvitePage with inline progress and hands the result to the WizardController.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.help;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using System;
using System.Windows.Controls;
using System.Windows.Forms;

namespace com.ibm.team.explorer.scm.wizards.createworkarea
{
    
    public partial class BasicModeAcceptTeamInvitePage3 : RTCPage
    {
        private readonly BasicModeAcceptTeamInviteWizardData data;

        public BasicModeAcceptTeamInvitePage3(WizardController wizardController) : base(wizardController)
        {
            InitializeComponent();
            //Make sure the the data object is there
            data = wizardController.WizardData as BasicModeAcceptTeamInviteWizardData;
            //Set handlers for next and previous actions on button panel
            ButtonPanel.SetNavigationHandler(this);
            ButtonPanel.EnableBackButton = true;
            DataContext = data;
            // Sets Finish from the shared flags straight away, since earlier pages may already
            // have made them true.
            ValidateInputs();
            AddContentToHelpPanel();
            InitializeEvents();
        }

        private void LocalLoadRuleTextboxTextChanged(object sender, TextChangedEventArgs e)
        {
            string strPath = localLoadRuleTextbox.Text;
            // Only an existing file is stored. Text naming a missing file leaves the previously
            // stored path in place, and nothing here marks the load rule as valid or invalid.
            if (!string.IsNullOrEmpty(strPath) && File.Exists(strPath))
            {
                this.data.LocalLoadRuleFile = strPath;
            }
            ValidateInputs();

        }

        private void OnBrowseLocalLoadRuleButtonClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // The dialog has no filter, so any file type can be chosen; setting the text below
            // triggers LocalLoadRuleTextboxTextChanged, which stores the path.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                localLoadRuleTextbox.Text = TrimPath(dialog.FileName);
            }

        }

        private void ValidateInputs()
        {
            // Same three-flag rule as the "FinalButtonStatus" handler below, so both routes give
            // Finish the same state.
            ButtonPanel.EnableFinishButton = this.data.ValidRepositoryWorkspaceRuleFile && this.data.ValidAcceptTeamInvite && this.data.ValidWorkAreaLocation;
        }

        /// <summary>
        /// Trims and deletes the ending Directory separator
        /// </summary>
        private string TrimPath(string path)
        {
            // Example: " D:\rules\ " becomes "D:\rules"; separators are removed only from the end.
            return (path.Trim().TrimEnd(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }));
        }

        private void OnWizardDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FinalButtonStatus") //$NON-NLS-1$
            {
                ButtonPanel.EnableFinishButton = this.data.ValidRepositoryWorkspaceRuleFile && this.data.ValidAcceptTeamInvite && this.data.ValidWorkAreaLocation;
            }
        }
        private void InitializeEvents()
        {
            if (this.data != null)
            {
                // Subscribed only when the cast in the constructor produced a data object.
                this.data.PropertyChanged += this.OnWizardDataPropertyChanged;
            }
        }

        private void AddContentToHelpPanel()
        {
            Controller.HelpManager.CreateContextHelpActionHandler(this, Help_Button, Help_Panel);
            SimpleContextHelpSectionItem helpItem = new SimpleContextHelpSectionItem(ScmWinExplorerResources.Connect_RTC_Page1_HelpMessage4, ScmWinExplorerResources.HELP_LOAD_RULE_PAGE);
            SimpleContextHelpControl content = new SimpleContextHelpControl();
            content.AddHelpSection(helpItem);
            Help_Panel.SetHelpContent(content);
        }

        public override void Finish()
        {
            //Disable the wizard while the operation to finishes.
            ButtonPanel.EnableBackButton = false;
            // All three buttons stay off while the invitation is accepted, so the user cannot
            // navigate away or start Finish a second time.
            ButtonPanel.EnableNextButton = false;
            ButtonPanel.EnableFinishButton = false;

            IProgressViewer progress = new EmbeddedProgressViewer(Block_Progress);
            // The invitation is accepted by the first page's InvitePage, with progress shown in
            // this page's Block_Progress area; the resulting repository is stored on the shared
            // data.
            this.data.Repository = this.data.AcceptTeamInvitePage1.InvitePage.AcceptTeamInvite(progress);
            // A repository in the EXISTS state returns CANCEL; any other outcome, a null
            // repository included, returns FINISH.
            if (this.data.Repository != null && this.data.Repository.State == com.ibm.team.repository.common.TeamRepositoryState.EXISTS)
            {
                //Repo found - Do Nothing
                Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.CANCEL, this.data));
            }
            else
            {
                Controller.OnReturn(this, new WizardReturnEventArgs(WizardResult.FINISH, this.data));
            }
        }
    }
}
