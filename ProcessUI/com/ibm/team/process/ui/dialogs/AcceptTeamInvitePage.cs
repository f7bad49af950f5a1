using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.login.internalimpl;
using com.ibm.team.process.ui.eteam;
using com.ibm.team.process.ui.events;
using com.ibm.team.repository.client.login;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>
    /// The page where the user pastes a team invitation; each change of the text reports whether it is
    /// valid, and AcceptTeamInvite connects to the repository and the project areas it names
    /// (the logic is TeamInvitation's).
    /// </summary>
    public class AcceptTeamInvitePage : UserControl
    {
        private readonly TextBox invitationText = new TextBox();
        private DependencyObject parent;
        private bool finishEnabled;

        public event EventHandler<AcceptTeamInvitePageEventArgs> AcceptTeamInviteStatusChangeEvent;

        public AcceptTeamInvitePage()
        {
            StackPanel panel = new StackPanel();
            TextBlock help = new TextBlock();
            help.Text = ProcessUIResources.InvitationHelp;
            help.TextWrapping = TextWrapping.Wrap;
            help.Margin = new Thickness(0, 0, 0, 5);
            invitationText.AcceptsReturn = true;
            invitationText.TextWrapping = TextWrapping.Wrap;
            invitationText.MinHeight = 120;
            invitationText.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            invitationText.TextChanged += (sender, e) => RaiseStatus(TeamInvitation.Validate(invitationText.Text, finishEnabled));
            panel.Children.Add(help);
            panel.Children.Add(invitationText);
            Content = panel;
        }

        /// <param name="parent">the page or window the login dialog belongs to</param>
        /// <param name="finishEnabled">whether a valid invitation lets the page finish at once</param>
        public void InitializePage(DependencyObject parent, bool finishEnabled)
        {
            this.parent = parent;
            this.finishEnabled = finishEnabled;
            RaiseStatus(TeamInvitation.Validate(invitationText.Text, finishEnabled));
        }

        /// <summary>Accepts the invitation with the viewer showing the progress; errors are reported as a status change.</summary>
        /// <returns>the repository connection, or null when the text is no invitation or the work failed</returns>
        public ITeamRepository AcceptTeamInvite(IProgressViewer progressViewer)
        {
            TeamInvitation invitation = TeamInvitation.Parse(invitationText.Text);
            if (invitation == null)
            {
                RaiseStatus(TeamInvitation.Validate(invitationText.Text, finishEnabled));
                return null;
            }
            LoginHandler handler = new LoginHandler(new LoginDialogPrompt(Dispatcher, parent ?? this));
            AcceptTeamInvitePageEventArgs status = null;
            OperationRunner<TeamInvitation, AcceptTeamInvitePageEventArgs> runner = new OperationRunner<TeamInvitation, AcceptTeamInvitePageEventArgs>(progressViewer);
            runner.IsBlocking = true;
            runner.Run((input, monitor) => input.Accept(handler, monitor), invitation,
                (input, output, cancelled, e) => status = e != null
                    ? new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.LOGIN_FAILED, e.Message)
                    : output);
            if (status != null)
            {
                RaiseStatus(status);
            }
            return status != null && status.id == AcceptTeamInvitePageErrorID.EVERYTHING_OKAY ? invitation.Repository : null;
        }

        private void RaiseStatus(AcceptTeamInvitePageEventArgs status)
        {
            EventHandler<AcceptTeamInvitePageEventArgs> handler = AcceptTeamInviteStatusChangeEvent;
            if (handler != null)
            {
                handler(this, status);
            }
        }
    }
}
