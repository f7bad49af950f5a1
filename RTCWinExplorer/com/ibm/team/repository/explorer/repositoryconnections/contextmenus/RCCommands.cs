/*
 * Builds and opens the context menu for the project-area root node. When the tree view's selected
 * item is a TATreeItem whose handle is a DummyHandle, a Connect to Project Areas item is added
 * with its command binding. For any other selection the menu opens empty. The repository root also
 * carries a DummyHandle, so the handle test alone does not tell the two roots apart.
 */
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.foundation.ui.login.internalimpl;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.eteam;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.explorer.repositoryconnections.resources;
using com.ibm.team.repository.common.login;
using com.ibm.team.repository.client.login;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;
using com.ibm.team.repository.explorer.repositoryconnections.events;
using com.ibm.team.repository.explorer.repositoryconnections.handlers;
using com.ibm.team.process.common.wrapper;

namespace com.ibm.team.repository.explorer.repositoryconnections.contextmenus
{
    class ProjectAreaRootContextMenu
    {
        internal static void CreateProjetAreaRootContextMenu(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            object data = selectedTreeView.SelectedItem;
            ContextMenu contextMenu = new ContextMenu();
            var treeItem = data as TATreeItem;
            // Root items are the only tree items built with a DummyHandle, so this test limits the
            // connect item to root selections.
            if(treeItem!=null && treeItem.Handle is DummyHandle)
            { 
                var connectProjectAreaItem = new ContributedMenuItem
                                       {
                                           Command = ProjectAreaCommands.ConnectToProjectArea,
                                           Header =
                                               RepositoryConnectionsNamespaceResources.
                                               CONNECT_TO_PROJECT_AREAS_MENU,
                                           Icon =
                                               ProcessImageCollection.GetImage(
                                                   "connect_pa_co.gif"),
                                           CommandParameter = selectedTreeView,
                                           MenuGroup = MenuGroup.MENU_GROUP_LOCAL_CHANGE,
                                           Relevance = 100
                                       };
                // The binding is attached to the item itself, so the connect command is handled
                // wherever the menu is shown.
                connectProjectAreaItem.CommandBindings.Add(
                                     ProjectAreaRootCommandHandler.
                                         CreateConnectToProjectAreaCommandBinding());
                contextMenu.Items.Add(connectProjectAreaItem);
            }
            // The menu is opened directly rather than attached to an element, after any item has
            // been added.
            contextMenu.IsOpen = true;
            contextMenu.IsEnabled = true;
        }
    }
}
