/*
 * Wraps the invitation page in a dialog with a status line and an action button. The page's status
 * events drive both: the line shows the message, and the button is enabled only for
 * EVERYTHING_OKAY. PerformAction runs the acceptance, shows its progress in the same status line,
 * and calls the base action only when the page returns a connection.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.events;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>
    /// The accept team invitation page in a dialog: OK (enabled for a valid invitation) accepts it and
    /// closes the dialog once the project areas are connected; an error stays shown.
    /// </summary>
    public class AcceptTeamInviteDialog : RTCDialog
    {
        private readonly AcceptTeamInvitePage page = new AcceptTeamInvitePage();
        private readonly TextBlock status = new TextBlock();
        private readonly DialogButtonPanel buttons = new DialogButtonPanel();

        public AcceptTeamInviteDialog(DependencyObject parent)
        {
            Title = ProcessUIResources.AcceptTeamInvitationTitle;
            Width = 500;
            SizeToContent = SizeToContent.Height;
            WPFUtil.ParentToWin32Window(parent, this);
            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(10);
            status.TextWrapping = TextWrapping.Wrap;
            status.Margin = new Thickness(0, 5, 0, 0);
            panel.Children.Add(page);
            panel.Children.Add(status);
            buttons.SetActionHandler(this);
            panel.Children.Add(buttons);
            Content = panel;
            page.AcceptTeamInviteStatusChangeEvent += (sender, e) =>
            {
                status.Text = e.message;
                buttons.EnableActionButton = e.id == AcceptTeamInvitePageErrorID.EVERYTHING_OKAY;
            };
            // The handler must be attached before this call, because the call raises the initial
            // status. An empty text therefore shows the invalid message and disables the button.
            // Since finishEnabled is false, a valid invitation reports EVERYTHING_OKAY rather than
            // FINISH_ENABLED.
            page.InitializePage(this, false);
        }

        public override void PerformAction()
        {
            // The button stays disabled while accepting. A failure's status event keeps it off
            // until an edit makes the text a valid invitation again.
            buttons.EnableActionButton = false;
            if (page.AcceptTeamInvite(new EmbeddedProgressViewer(status, false)) != null)
            {
                base.PerformAction();
            }
        }
    }
}
