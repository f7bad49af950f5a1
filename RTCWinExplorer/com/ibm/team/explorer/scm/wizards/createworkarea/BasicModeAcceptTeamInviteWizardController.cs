/*
 * Which page opens depends on whether a work area folder was given. Pages follow one another
 * according to the type of the current page. All pages share one data object, and Finish runs its
 * create-and-load step in a cancellable, non-blocking operation.
 */
using System;
using System.Windows;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;

namespace com.ibm.team.explorer.scm.wizards.createworkarea
{
    /// <summary>
    /// The basic-mode "create a work area" wizard: page 0 the work area folder (left out when the folder
    /// is given), page 1 the team invitation, page 2 the stream, page 3 the load rules. On Finish it
    /// creates a repository workspace from the stream and loads it into the work area.
    /// </summary>
    public class BasicModeAcceptTeamInviteWizardController : WizardController
    {
        /// <summary>
        /// This is the one data object handed to the base as WizardData. It holds the invite page
        /// and is read by OnReturn for Repository and CreateAndLoadWorkArea.
        /// </summary>
        private readonly BasicModeAcceptTeamInviteWizardData data = new BasicModeAcceptTeamInviteWizardData();

        public BasicModeAcceptTeamInviteWizardController(DependencyObject parent)
            : this(parent, null)
        {
        }

        public BasicModeAcceptTeamInviteWizardController(DependencyObject parent, string workAreaPath)
            : base(parent)
        {
            data.WorkAreaString = workAreaPath;
            // A null or empty path counts as no folder. For example, "" sets this to false, so
            // CreateFirstPage opens page 0.
            data.ValidWorkAreaLocation = !string.IsNullOrEmpty(workAreaPath);
            WizardData = data;
        }

        protected override RTCPage CreateFirstPage()
        {
            return data.ValidWorkAreaLocation ? CreateInvitePage() : new BasicModeAcceptTeamInvitePage0(this);
        }

        public override RTCPage CreateNextPage(RTCPage current)
        {
            if (current is BasicModeAcceptTeamInvitePage0)
            {
                return CreateInvitePage();
            }
            if (current is BasicModeAcceptTeamInvitePage1)
            {
                return new BasicModeAcceptTeamInvitePage2(this);
            }
            if (current is BasicModeAcceptTeamInvitePage2)
            {
                return new BasicModeAcceptTeamInvitePage3(this);
            }
            // Page 3, or any page not listed above, has no next page.
            return null;
        }

        private RTCPage CreateInvitePage()
        {
            // Each call stores the new invite page in the data, replacing any page stored earlier.
            data.AcceptTeamInvitePage1 = new BasicModeAcceptTeamInvitePage1(this);
            return data.AcceptTeamInvitePage1;
        }

        public override void OnReturn(RTCPage page, WizardReturnEventArgs e)
        {
            base.OnReturn(page, e);
            // The base handling runs first. Nothing is created on any result but FINISH, or when
            // no repository was chosen.
            if (e.Result != WizardResult.FINISH || data.Repository == null)
            {
                return;
            }
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.Create_Work_Area_Title);
            OperationRunner<BasicModeAcceptTeamInviteWizardData, string> runner =
                new OperationRunner<BasicModeAcceptTeamInviteWizardData, string>(dialog) { IsBlocking = false, CanCancel = true };
            // Only an exception is acted on. It is shown on the progress dialog's dispatcher,
            // while the returned workspace and cancellation are ignored.
            runner.Run((inparms, monitor) => inparms.CreateAndLoadWorkArea(monitor), data,
                delegate(BasicModeAcceptTeamInviteWizardData inparms, string workspace, bool isCancelled, Exception ex)
                {
                    if (ex != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(dialog.Dispatcher, ex);
                    }
                });
        }

    }
}
