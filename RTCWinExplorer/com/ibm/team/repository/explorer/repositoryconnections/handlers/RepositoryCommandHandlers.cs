/*
 * Builds WPF CommandBindings for repository-level tree commands: log on, log off, delete,
 * properties and connect to project areas. Each execute handler expects the command parameter to
 * be the CustomTreeView, and any other parameter makes the command do nothing. Log on, log off and
 * delete act on every selected TreeItem whose Handle is an ITeamRepository and skip other items.
 * Properties and connect to project areas use only the single SelectedItem and need it to be a
 * TATreeItem. All five can-execute handlers report true, so nothing here ever disables a command.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.explorer.repositoryconnections.resources;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.explorer.repositoryconnections.handlers
{

    /**
     * Class of repository level command handlers
     */
    internal class RepositoryCommandHandlers
    {
        /// <summary>
        /// The returned binding takes effect only after the caller adds it to an element's
        /// CommandBindings collection.
        /// </summary>
        public static CommandBinding CreateRepositoryLogonCommandBinding()
        {
            return new CommandBinding(
                RepositoryConnectionsCommands.RepositoryLogOn,
                CmdExecuted_RepositoryLogOn,
                CmdCanExecute_RepositoryLogOn
            );
        }

        private static void CmdExecuted_RepositoryLogOn(object sender, ExecutedRoutedEventArgs e)
        {
            Object eventParam = e.Parameter;

            // The 'as' test rejects both null and any parameter that is not a tree view before the
            // cast below.
            if (eventParam as CustomTreeView != null)
            {

                CustomTreeView cus = (CustomTreeView)eventParam;
                List<object> selectedItems = cus.GetSelectedItems();

                foreach (Object item in selectedItems)
                {
                    if (item as TreeItem != null)
                    {
                        TreeItem taItem = (TreeItem)item;
                        ITeamRepository teamRepository = taItem.Handle as ITeamRepository;
                        if (null != teamRepository)
                        {
                            // Each repository gets its own login with non-blocking options, so a
                            // selection of three connections starts three separate logins.
                            RepositoryConnectionUtils.Login(cus, teamRepository, LoginOptions.NON_BLOCKING_LOGIN_OPTIONS);
                        }
                    }
                }
            }
        }


        private static void CmdCanExecute_RepositoryLogOn(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled. The execute handler itself skips selections that hold
            // no repository.
            e.CanExecute = true;
        }

        public static CommandBinding CreateRepositoryLogOffCommandBinding()
        {
            return new CommandBinding(
                RepositoryConnectionsCommands.RepositoryLogOff,
                CmdExecuted_RepositoryLogOff,
                CmdCanExecute_RepositoryLogOff
            );
        }
        private static void CmdExecuted_RepositoryLogOff(object sender, ExecutedRoutedEventArgs e)
        {
            Object eventParam = e.Parameter;


            if (eventParam as CustomTreeView != null)
            {

                CustomTreeView cus = (CustomTreeView)eventParam;
                List<object> selectedItems = cus.GetSelectedItems();
                foreach (Object item in selectedItems)
                {
                    if (item as TreeItem != null)
                    {
                        TreeItem taItem = (TreeItem)item;
                        ITeamRepository teamRepository = taItem.Handle as ITeamRepository;
                        if (null != teamRepository)
                        {
                            // Logout is called directly on each selected repository with no
                            // confirmation.
                            teamRepository.Logout();
                        }
                    }
                }
            }
        }

        private static void CmdCanExecute_RepositoryLogOff(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public static CommandBinding CreateRepositoryDeleteCommandBinding()
        {
            return new CommandBinding(
                RepositoryConnectionsCommands.RepositoryDelete,
                CmdExecuted_RepositoryDelete,
                CmdCanExecute_RepositoryDelete
            );
        }
        private static void CmdExecuted_RepositoryDelete(object sender, ExecutedRoutedEventArgs e)
        {
            Object eventParam = e.Parameter;

            if (eventParam as CustomTreeView != null)
            {

                CustomTreeView cus = (CustomTreeView)eventParam;
                List<object> selectedItems = cus.GetSelectedItems();

                // Returning early on an empty selection avoids asking for confirmation when
                // nothing would be removed.
                if (selectedItems.Count == 0) return;

                // One confirmation covers the whole selection, with Cancel passed as the default
                // result. Only an explicit OK goes on to remove anything.
                MessageBoxResult result = MessageDialog.OkCancel(
                    RepositoryConnectionsNamespaceResources.CONFIRM_REMOVE_TITLE,
                    RepositoryConnectionsNamespaceResources.REMOVE_REPOSITORY_CONNECTION_QUESTION,
                    MessageBoxResult.Cancel);

                if (result == MessageBoxResult.OK)
                {
                    foreach (Object item in selectedItems)
                    {
                        if (item as TreeItem != null)
                        {
                            TreeItem taItem = (TreeItem)item;
                            ITeamRepository teamRepository = taItem.Handle as ITeamRepository;
                            if (null != teamRepository)
                            {
                                DeleteRepository(teamRepository);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes a repository from the client only once it is disconnected. A connected
        /// repository is logged out first, and an exception from Logout is swallowed so that the
        /// state check below decides the outcome. If the state is still not Disconnected after
        /// that, the connection stays in the list and nothing is reported to the user.
        /// </summary>
        private static void DeleteRepository(ITeamRepository repository)
        {
            ITeamRepositoryClient itrclient = TeamPlatform.GetTeamRepositoryClient();
            try
            {
                if (repository.State != TeamRepositoryState.Disconnected) // try to logout first
                {
                    repository.Logout();
                }
            }
            catch (Exception) { }
            if (repository.State == TeamRepositoryState.Disconnected)
            {
                itrclient.RemoveTeamRepository(repository);
            }
        }

        private static void CmdCanExecute_RepositoryDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }


        public static CommandBinding CreateRepositoryPropertiesCommandBinding()
        {
            return new CommandBinding(
                RepositoryConnectionsCommands.RepositoryProperties,
                CmdExecuted_RepositoryProperties,
                CmdCanExecute_RepositoryProperties
            );
        }
        private static void CmdExecuted_RepositoryProperties(object sender, ExecutedRoutedEventArgs e)
        {
            Object eventParam = e.Parameter;



            if (eventParam as CustomTreeView != null)
            {

                CustomTreeView cus = (CustomTreeView)eventParam;
                // Only the primary SelectedItem is used, even when several items are selected.
                Object selectedItem = cus.SelectedItem;
                if (selectedItem as TATreeItem != null)
                {
                    TreeItem taItem = (TATreeItem)selectedItem;


                    ITeamRepository teamRepository = taItem.Handle as ITeamRepository;
                    try
                    {
                        if (null != teamRepository)
                        {
                            // The sender is converted with 'as', so a sender that is not a
                            // DependencyObject reaches ChangeConnectionProperties as null.
                            RepositoryConnectionInformationDilaog.ChangeConnectionProperties(sender as DependencyObject, teamRepository);
                        }
                    }
                    catch (Exception)
                    {
                        // A failure while opening the properties dialog is logged with the
                        // repository URI and not rethrown, so the command ends without any message
                        // to the user.
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Could not open the properties window for the repository connection " + teamRepository.ConnectionInfo.RepositoryURI);
                    }
                }
            }
        }

        private static void CmdCanExecute_RepositoryProperties(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }


        public static CommandBinding CreateConnectToProjectAreasCommandBinding()
        {
            return new CommandBinding(
                RepositoryConnectionsCommands.ConnectToPAs,
                CmdExecuted_ConnectToProjectAreas,
                CmdCanExecute_ConnectToProjectAreas
            );
        }
        private static void CmdExecuted_ConnectToProjectAreas(object sender, ExecutedRoutedEventArgs e)
        {
            Object eventParam = e.Parameter;

            if (eventParam as CustomTreeView != null)
            {

                CustomTreeView cus = (CustomTreeView)eventParam;
                Object selectedItem = cus.SelectedItem;
                // The item is cast once with 'as' and reused. A selected item that is not a
                // TATreeItem, or whose Handle is not a repository, leaves the command without
                // effect.
                TATreeItem taItem = selectedItem as TATreeItem;
                if (taItem != null)
                {
                    ITeamRepository teamRepository = taItem.Handle as ITeamRepository;
                    if (null != teamRepository)
                    {
                        // The tree view and repository are handed to ProcessWizardLauncher, which
                        // runs the connect-to-project-areas flow for that one repository.
                        ProcessWizardLauncher.ConnectToProjectAreas(cus, teamRepository);
                    }
                }

            }
        }


        private static void CmdCanExecute_ConnectToProjectAreas(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
    }
}
