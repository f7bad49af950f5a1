/*
 * Builds and opens a context menu for the repository-connections tree. Items are added only when
 * the selected node is a TATreeItem whose Handle is a DummyHandle. In that case the menu gets a
 * "New" submenu holding the new-repository-connection command, then a separator, then the
 * accept-team-invitation command. Each command's binding is attached to its own menu item, and the
 * tree view is passed as the command parameter so the handlers can read the selection. The menu is
 * opened whether or not any items were added.
 */
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.explorer.repositoryconnections.handlers;
using com.ibm.team.repository.explorer.repositoryconnections.resources;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;


namespace com.ibm.team.repository.explorer.repositoryconnections.contextmenus
{
    /// <summary>
    /// Manages the creation of the Jazz Connection menu items.
    /// </summary>
    internal class RepositoryConnectionsRootContextMenu
    {
        /// <summary>
        /// Creates the context menu for the "Jazz Repositories" Folder.
        /// </summary>
        /// <param name="e">The Context Menu Event.</param>
        /// <param name="selectedTreeView">The selected tree view.</param>
        internal static void CreateRepositoryRootContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            object selected = selectedTreeView.SelectedItem;

            // create a context menu 
            ContextMenu menu = new ContextMenu();

            // The `as` cast gives null when nothing is selected or when the node is a plain
            // TreeItem rather than a TATreeItem. Either case skips every item below.
            TreeItem item = selected as TATreeItem;
            // Only nodes with a DummyHandle get the New and invitation entries. Nodes with real
            // handles get an empty menu.
            if (item != null && item.Handle is DummyHandle)
            {
                // New menu item
                ContributedMenuItem newMenu = new ContributedMenuItem();
                // This header-only item has no command. It serves as the parent of the "New"
                // submenu.
                newMenu.Header =  RepositoryConnectionsNamespaceResources.NEW_MENU;
                menu.Items.Add(newMenu);

                // New Jazz Repository Connection
                ContributedMenuItem newJazzRepositoryMenu = new ContributedMenuItem();
                newJazzRepositoryMenu.Command = RepositoryConnectionsCommands.NewRepository;
                newJazzRepositoryMenu.CommandBindings.Add(RepositoryConnectionsRootCommandHandler.CreateNewRepositoryCommandBinding());
                newJazzRepositoryMenu.Header = RepositoryConnectionsNamespaceResources.JAZZ_REPOSIORY_CONNECTION_MENU;
                newJazzRepositoryMenu.Icon = ProcessImageCollection.GetImage("add_team_server.gif");
                newJazzRepositoryMenu.CommandParameter = selectedTreeView;
                newJazzRepositoryMenu.MenuGroup = MenuGroup.NEW;
                newJazzRepositoryMenu.Relevance = 100;
                newMenu.Items.Add(newJazzRepositoryMenu);



                // The separator goes into the top-level menu, between the "New" submenu and the
                // invitation item, not inside the submenu.
                menu.Items.Add(ContextMenuHelper.CreateSeparator(MenuGroup.NEW));

                // Accept Team Invitation menu item
                ContributedMenuItem acceptInvitationMenu = new ContributedMenuItem();
                acceptInvitationMenu.Command = RepositoryConnectionsCommands.AcceptTeamInvite;
                acceptInvitationMenu.CommandBindings.Add(RepositoryConnectionsRootCommandHandler.CreateAcceptTeamInviteCommandBinding());
                acceptInvitationMenu.Header = RepositoryConnectionsNamespaceResources.ACCEPT_TEAM_INVITATION;
                acceptInvitationMenu.Icon = ProcessImageCollection.GetImage("accept_team invit.gif");
                acceptInvitationMenu.CommandParameter = selectedTreeView;
                acceptInvitationMenu.MenuGroup = MenuGroup.REPOSITORY;
                acceptInvitationMenu.Relevance = 100;
                // This item uses MenuGroup.REPOSITORY while the separator uses MenuGroup.NEW, so
                // it belongs to a different group than the entries above it.
                menu.Items.Add(acceptInvitationMenu);
            }

           // set the appropriate enabled states, a context menu is by default closed.
            menu.IsOpen = true;
            menu.IsEnabled = true;
        }
    }
}
