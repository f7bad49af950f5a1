using System.ComponentModel;
using com.ibm.team.repository.common;

namespace com.ibm.team.explorer.scm.wizards.createworkarea
{
    /// <summary>
    /// What the pages of the create-work-area wizard gather: the work area folder, the accepted team
    /// invitation (its repository), the stream (by URL or a connect file) and the load rule file.
    /// A change of a validity raises "FinalButtonStatus", on which the pages re-check their Finish button.
    /// </summary>
    public class BasicModeAcceptTeamInviteWizardData : INotifyPropertyChanged
    {
        private bool validWorkAreaLocation;
        private bool validAcceptTeamInvite;
        private bool validRepositoryWorkspaceRuleFile;

        public event PropertyChangedEventHandler PropertyChanged;

        public string WorkAreaString { get; set; }

        public string RepositoryWorkspaceStreamUrl { get; set; }

        public string RepositoryWorkspaceRuleFile { get; set; }

        public string LocalLoadRuleFile { get; set; }

        public ITeamRepository Repository { get; set; }

        public BasicModeAcceptTeamInvitePage1 AcceptTeamInvitePage1 { get; set; }

        public bool ValidWorkAreaLocation
        {
            get { return validWorkAreaLocation; }
            set { validWorkAreaLocation = value; OnFinalButtonStatus(); }
        }

        public bool ValidAcceptTeamInvite
        {
            get { return validAcceptTeamInvite; }
            set { validAcceptTeamInvite = value; OnFinalButtonStatus(); }
        }

        public bool ValidRepositoryWorkspaceRuleFile
        {
            get { return validRepositoryWorkspaceRuleFile; }
            set { validRepositoryWorkspaceRuleFile = value; OnFinalButtonStatus(); }
        }

        private void OnFinalButtonStatus()
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("FinalButtonStatus"));
            }
        }
    }
}
