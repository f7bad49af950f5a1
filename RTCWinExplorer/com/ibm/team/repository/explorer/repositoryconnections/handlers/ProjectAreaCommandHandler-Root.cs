using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.explorer.repositoryconnections.contextmenus;

namespace com.ibm.team.repository.explorer.repositoryconnections.handlers
{
    /// <summary>
    /// Handles the commands invoked from the context menu.
    /// </summary>
    class ProjectAreaRootCommandHandler
    {

        /// <summary>
        /// Creates the command binding for the "Connect to Project Area" name.
        /// </summary>
        public static CommandBinding CreateConnectToProjectAreaCommandBinding()
        {
            // CanExecute always returns true, so the menu item is never disabled. Filtering
            // happens only in the Executed handler.
            return new CommandBinding(
                ProjectAreaCommands.ConnectToProjectArea,
                CmdExecuted_ConnectToProjectArea,
                CmdCanExecute_ConnectToProjectArea);
        }
        /// <summary>
        /// Called when the "Connect to Project Area" "menu" item has been executed.
        /// </summary>
        /// <param name="sender">source of the event.</param>
        /// <param name="e">the routed arguments.</param>
        private static void CmdExecuted_ConnectToProjectArea(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;

            // A parameter that is not a CustomTreeView, including null, makes this a silent no-op.
            if (parameter is CustomTreeView)
            {
                CustomTreeView tree = (CustomTreeView)parameter;
                object selected = tree.SelectedItem;
                TATreeItem item = selected as TATreeItem;
                // The selected item only gates the launch. The wizard receives the whole tree, not
                // the item.
                if (item != null)
                {
                    ProcessWizardLauncher.ConnectToProjectAreas(tree);
                }
            }
        }
        /// <summary>
        /// Check to see if the command should be enabled.
        /// </summary>
        /// <param name="sender">source of the event.</param>
        /// <param name="e">the routed arguments.</param>
        private static void CmdCanExecute_ConnectToProjectArea(object sender, CanExecuteRoutedEventArgs e)
        {
            // This does not depend on the selection. With no TATreeItem selected, the command
            // still runs and does nothing.
            const bool ENABLED = true;
            e.CanExecute = ENABLED;
        }
    }
}
