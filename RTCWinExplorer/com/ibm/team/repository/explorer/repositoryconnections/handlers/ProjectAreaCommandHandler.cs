/*
 * Supplies WPF command bindings for three project-area commands: disconnect, open in the web UI,
 * and refresh. Disconnect and refresh expect the CustomTreeView as the command parameter and do
 * nothing when given anything else. Both read the tree's selected items and pick out those whose
 * Handle is a ProjectAreaWorkingCopy. Disconnect asks for confirmation and then passes every
 * picked area to ProcessClient in a single call. Refresh starts a separate OperationRunner for
 * each area. Open-in-web-UI delegates entirely to OpenWebUICommandHandler.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.handlers;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.explorer.repositoryconnections.contextmenus;
using com.ibm.team.repository.explorer.repositoryconnections.resources;



namespace com.ibm.team.repository.explorer.repositoryconnections.handlers
{
    class ProjectAreaCommandHandlers
    {
        /// <summary>
        /// Create a Command binding for Project Area Disconnect
        /// </summary>
        public static CommandBinding CreateProjectAreaDisconnectCommandBinding()
        {
            // The returned binding only takes effect once it is added to the CommandBindings of an
            // element on the command's route.
            return new CommandBinding(
                ProjectAreaCommands.DisconnectPA,
                CmdExecuted_ProjectAreaDisconnect,
                CmdCanExecute_ProjectAreaDisconnect);
        }
        /// <summary>
        /// Called when the "Disconnect" "menu" item has been executed.
        /// </summary>
        /// <param name="sender">source of the event.</param>
        /// <param name="e">the routed arguments.</param>
        private static void CmdExecuted_ProjectAreaDisconnect(object sender, ExecutedRoutedEventArgs e)
        {
            // The list is created before the dialog, so it stays empty and unused when the user
            // cancels.
            List<ProjectAreaWorkingCopy> pa = new List<ProjectAreaWorkingCopy>();
            object parameter = e.Parameter;

            if (parameter is CustomTreeView)
            {
                CustomTreeView tree = (CustomTreeView)parameter;

                // The selection is read before the dialog opens, so the disconnect acts on what
                // was selected when the command was invoked.
                List<object> selected = tree.GetSelectedItems();
                // Cancel is the default result, so the disconnect happens only after an explicit
                // OK.
                MessageBoxResult res = MessageDialog.OkCancel(
                    tree,
                    RepositoryConnectionsNamespaceResources.DISCONNECT_PROJECT_AREA_TITLE,
                    RepositoryConnectionsNamespaceResources.DISCONNECT_PROJECT_AREA_QUESTION,
                    MessageBoxResult.Cancel);

                // Any result other than OK, including closing the dialog, leaves every project
                // area connected.
                if (res == MessageBoxResult.OK)
                {
                    foreach (object selection in selected)
                    {
                        // Entries that are not TreeItems, or whose Handle is not a
                        // ProjectAreaWorkingCopy, are skipped. For example, with two project areas
                        // and one repository node selected, only the two areas are collected.
                        TreeItem item = selection as TreeItem;

                        if (item != null)
                        {
                            ProjectAreaWorkingCopy p = item.Handle as ProjectAreaWorkingCopy;

                            if (p != null)
                            {
                                pa.Add(p);
                            }
                        }
                    }
                    
                    // Called once with every collected area, even when the list is empty because
                    // no selected node held a project area.
                    ProcessClient.DefaultInstance.DisconnectProjectAreas(pa);
                }
            }
        }
        /// <summary>
        /// Check to see if the command should be enabled.
        /// </summary>
        /// <param name="sender">source of the event.</param>
        /// <param name="e">the routed arguments.</param>
        private static void CmdCanExecute_ProjectAreaDisconnect(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled; the executed handler filters the selection instead.
            const bool ENABLED = true;
            e.CanExecute = ENABLED;
        }

        /// <summary>
        /// Create a Command binding for Project Area Open in Web UI
        /// </summary>
        /// <param name="treeView">tree view</param>
        public static CommandBinding CreateProjectAreaOpenCommandBinding(DependencyObject treeView)
        {
            // Each call creates a new OpenWebUICommandHandler bound to the given tree and the
            // OpenWebUIForProject command, and returns that handler's binding.
            OpenWebUICommandHandler oph = new OpenWebUICommandHandler(treeView, ProjectAreaCommands.OpenWebUIForProject);
            return oph.Binding;
        }

        /// <summary>
        /// Create a Command binding for Project Area Refresh
        /// </summary>
        public static CommandBinding CreateProjectAreaRefreshCommandBinding()
        {
            return new CommandBinding(
                ProjectAreaCommands.ProjectAreaRefresh,
                CmdExecuted_ProjectAreaRefresh,
                CmdCanExecute_ProjectAreaRefresh);
        }
        /// <summary>
        /// Called when the "Refresh" "menu" item has been executed.
        /// </summary>
        /// <param name="sender">source of the event.</param>
        /// <param name="e">the routed arguments.</param>
        private static void CmdExecuted_ProjectAreaRefresh(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            if (parameter is CustomTreeView)
            {

                CustomTreeView tree = (CustomTreeView)parameter;
                List<object> selected = tree.GetSelectedItems();

                foreach (object selection in selected)
                {
                    // Unlike disconnect, refresh requires a TATreeItem, so selected nodes that are
                    // plain TreeItems are not refreshed.
                    TATreeItem item = selection as TATreeItem;
                    if (item != null)
                    {
                        ProjectAreaWorkingCopy proj = item.Handle as ProjectAreaWorkingCopy;
                        if (proj != null)
                        {
                            // A separate status viewer is obtained for each area, using the tree's
                            // dispatcher and labelled with the refresh menu text.
                            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(tree.Dispatcher, RepositoryConnectionsNamespaceResources.REFRESH_MENU);
                            // One runner is created per area, so selecting three project areas
                            // starts three independent refresh operations.
                            OperationRunner<CustomTreeView, ProjectAreaWorkingCopy> op = new OperationRunner<CustomTreeView, ProjectAreaWorkingCopy>(progressViewer);
                           
                            // The tree is passed as the delegate's first argument, but the
                            // delegate uses the captured proj and never reads thisTree.
                            op.Run(
                            delegate(CustomTreeView thisTree, IProgressMonitor monitor)
                            {

                                // Each operation refreshes a one-element list that holds only its
                                // own area.
                                List<ProjectAreaWorkingCopy> paList = new List<ProjectAreaWorkingCopy>();
                                paList.Add(proj);
                                ProcessClient.DefaultInstance.RefreshProjectAreas(paList, monitor);
                                // The refreshed working copy is returned as the operation's
                                // result.
                                return proj;

                            },
                            tree,
                            null);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Check to see if the command should be enabled.
        /// </summary>
        /// <param name="sender">source of the event.</param>
        /// <param name="e">the routed arguments.</param>
        private static void CmdCanExecute_ProjectAreaRefresh(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled; selections without project areas simply start no
            // refresh.
            const bool ENABLED = true;
            e.CanExecute = ENABLED;
        }
    }
}
