/*
 * Contributes context-menu items for selected project areas. The old-style entry point wraps each
 * selected project-area tree item in a ProjectAreaWrapper that carries the repository URI, the
 * item id and the working copy. It then opens a new context menu that ContextMenuHelper fills from
 * that selection. CreateMenuItems answers selections that come from a CustomTreeView and hold only
 * wrappers. It adds Disconnect, Open Web UI and Refresh items, each with its own command binding
 * and with the tree view as command parameter.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.process.common.events;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.process.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.login;
using com.ibm.team.repository.explorer.repositoryconnections.events;
using com.ibm.team.repository.explorer.repositoryconnections.handlers;
using com.ibm.team.repository.explorer.repositoryconnections.resources;
using com.ibm.team.process;
using com.ibm.team.foundation.ui.registry;
using System;
using System.Windows;
using com.ibm.team.repository.client.login;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.explorer.repositoryconnections.contextmenus {
    public class ProjectAreaContextMenu : MenuContribution 
    {
        #region Old style context menu contributions
        
        /// <summary>
        /// Turns the tree view's current selection into wrappers and shows the contributed menu for
        /// them. Selected objects that are not TreeItems, or whose handle is not a
        /// ProjectAreaWorkingCopy, are left out.
        /// </summary>
        internal static void ExportContributorWrapper(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
		{
			// Set handled = true so that only one contextmenu shows up
			e.Handled = true;
			List<object> selectedItems = selectedTreeView.GetSelectedItems();
            List<ProjectAreaWrapper> projectAreas = new List<ProjectAreaWrapper>(selectedItems.Count);
            foreach (Object o in selectedItems)
            {
				if (o is TreeItem)
                {
					TreeItem treeItem = o as TreeItem;
                    ProjectAreaWorkingCopy projectAreaWorkingCopy = treeItem.Handle as ProjectAreaWorkingCopy;
					if (projectAreaWorkingCopy != null)
					{
						// The repository URI is taken from the connection info of the working
						// copy's parent repository.
						String repoUri = projectAreaWorkingCopy.Parent.ConnectionInfo.RepositoryURI;
						projectAreas.Add(new ProjectAreaWrapper(repoUri, projectAreaWorkingCopy.DTO.ItemId, projectAreaWorkingCopy));
					}
                }
            }

			// The menu is opened here and then filled by the registered contributions for the
			// wrapper selection.
			ContextMenu contextMenu = new ContextMenu();	
			contextMenu.IsOpen = true;
			contextMenu.IsEnabled = true;
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create(selectedTreeView, projectAreas), contextMenu);
		}
        #endregion

        #region Menu contributions for generic use
		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            var parent = selection.ParentView as CustomTreeView;
            // Only a selection from a CustomTreeView in which every element is a
            // ProjectAreaWrapper gets these items. Anything else leaves result untouched.
            if (parent != null && selection.AreAllOfType(typeof(ProjectAreaWrapper)))
			{
                // The as cast yields null unless SelectedElements is actually a ProjectAreaWrapper
                // array.
                var wrappers = selection.SelectedElements as ProjectAreaWrapper[];
                CreateProjectAreaContextMenu(parent, wrappers, result);
			}
        }

        #endregion

        #region Private methods

		
        /// <summary>
        /// Adds three items in separate menu groups (local change, new, modify), each with
        /// Relevance 100. Every item gets a command binding on itself and the tree view as its
        /// command parameter.
        /// </summary>
        private static void CreateProjectAreaContextMenu(CustomTreeView selectedTreeView, ICollection<ProjectAreaWrapper> wrappers, ICollection<ContributedMenuItem> result)
		{

            // Disconnect
            var disconnectItem = new ContributedMenuItem
                                   {
                                       Command = ProjectAreaCommands.DisconnectPA,
                                       Header = RepositoryConnectionsNamespaceResources.DISCONNECT_MENU,
                                       CommandParameter = selectedTreeView,
                                       MenuGroup = MenuGroup.MENU_GROUP_LOCAL_CHANGE,
                                       Relevance = 100,
                                   };
            disconnectItem.CommandBindings.Add(ProjectAreaCommandHandlers.CreateProjectAreaDisconnectCommandBinding());
            result.Add(disconnectItem);

            // Open Web UI For Project
            var openWebUI = new ContributedMenuItem
                                    {
                                        Command = ProjectAreaCommands.OpenWebUIForProject,
                                        Header =
                                            RepositoryConnectionsNamespaceResources.OpenWebUIForProject_Menu,
                                        CommandParameter = selectedTreeView,
                                        MenuGroup = MenuGroup.MENU_GROUP_NEW,
                                        Relevance = 100,
                                    };
            // Unlike the disconnect and refresh bindings, the open binding is built from the tree
            // view itself.
            openWebUI.CommandBindings.Add(
                ProjectAreaCommandHandlers.CreateProjectAreaOpenCommandBinding(selectedTreeView));
            result.Add(openWebUI);

            // Refresh
            var refreshItem = new ContributedMenuItem
                                    {
                                        Command = ProjectAreaCommands.ProjectAreaRefresh,
                                        Header =
                                            RepositoryConnectionsNamespaceResources.REFRESH_MENU,
                                        Icon =
                                            ProcessImageCollection.GetImage(
                                                "refresh_co.gif"),
                                        CommandParameter = selectedTreeView,
                                        MenuGroup = MenuGroup.MENU_GROUP_MODIFY,
                                        Relevance = 100
                                    };
            refreshItem.CommandBindings.Add(
                ProjectAreaCommandHandlers.
                    CreateProjectAreaRefreshCommandBinding());
            result.Add(refreshItem);
                
		}

        #endregion
	}
}
