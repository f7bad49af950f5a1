/*
 * Supplies WPF CommandBindings for the connections root: creating a new repository connection and
 * accepting a team invitation. The new-repository command needs the CustomTreeView as its
 * parameter and passes it to RepositoryConnectionUtils. The accept-invite command treats its
 * parameter as the parent DependencyObject for the dialog. Both commands are always enabled.
 */
using System;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using System.Windows;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.repository.explorer.repositoryconnections.handlers
{
    class RepositoryConnectionsRootCommandHandler
    {

        public static CommandBinding CreateNewRepositoryCommandBinding()
        {
            return new CommandBinding(
                RepositoryConnectionsCommands.NewRepository,
                CmdExecuted_NewRepository,
                CmdCanExecute_NewRepository
            );
        }
        
        private static void CmdExecuted_NewRepository(object sender, ExecutedRoutedEventArgs e)
        {
            Object eventParam = e.Parameter;

            // Any other parameter, including null, leaves the command without effect.
            if (eventParam as CustomTreeView != null)
            {

                CustomTreeView cus = (CustomTreeView)eventParam;

                RepositoryConnectionUtils.CreateNewRepositoryConnection(cus); // Fetch repository information and create repository connection
                
            }
        }


        private static void CmdCanExecute_NewRepository(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateAcceptTeamInviteCommandBinding()
        {
            return new CommandBinding(
                RepositoryConnectionsCommands.AcceptTeamInvite,
                CmdExecuted_AcceptTeam,
                CmdCanExecute_AcceptTeam
            );
        }

        private static void CmdExecuted_AcceptTeam(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not a DependencyObject becomes null and is still passed to the
            // dialog constructor.
            DependencyObject activeWindow = e.Parameter as DependencyObject;

            AcceptTeamInviteDialog dialog = new AcceptTeamInviteDialog(activeWindow);
            WPFUtil.ShowModalDialog(dialog);
        }

        private static void CmdCanExecute_AcceptTeam(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }




    }
}
