using System.Windows;
using com.ibm.team.foundation.ui.login.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>The properties of a repository connection (the name as its callers spell it).</summary>
    public static class RepositoryConnectionInformationDilaog
    {
        /// <summary>
        /// Shows the connection's user ID, password and login settings in the login dialog and
        /// saves what the user changed.
        /// </summary>
        public static void ChangeConnectionProperties(DependencyObject parent, ITeamRepository repository)
        {
            TeamRepositoryConnectionInfo info = new TeamRepositoryConnectionInfo(repository.ConnectionInfo);
            if (new LoginDialogPrompt(null, parent).Prompt(info, string.Empty))
            {
                TeamPlatform.GetTeamRepositoryClient().ChangeTeamRepositoryProperties(repository, info);
            }
        }
    }
}
