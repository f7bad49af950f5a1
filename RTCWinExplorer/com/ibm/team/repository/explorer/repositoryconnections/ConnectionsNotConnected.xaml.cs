/*
 * Each click handler passes this control to a helper or dialog that offers a way to get connected:
 * accepting a team invitation, connecting to project areas, or creating a new repository
 * connection. The control keeps no state of its own; all work happens in those callees.
 */
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.explorer.repositoryconnections.resources;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    /// <summary>
    /// This is the user control that is shown in the repository connections page when it's not connected
    /// </summary>
    public partial class ConnectionsNotConnected : UserControl
    {
        public ConnectionsNotConnected()
        {
            // Loads the content declared in the matching XAML, which must happen before any
            // element of the control is used.
            this.InitializeComponent();
        }


        private void OnAcceptTeamInvite(object sender, RoutedEventArgs e)
        {
            // The dialog is built with this control passed in, then handed to WPFUtil for modal
            // display.
            AcceptTeamInviteDialog dialog = new AcceptTeamInviteDialog(this);
            WPFUtil.ShowModalDialog(dialog);
        }



        private void OnConnectToProjectArea(object sender, RoutedEventArgs e)
        {
            ProcessWizardLauncher.ConnectToProjectAreas(this);
        }

        private void OnCreateRepositoryConnection(object sender, RoutedEventArgs e)
        {
            RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
        }
    }
}
