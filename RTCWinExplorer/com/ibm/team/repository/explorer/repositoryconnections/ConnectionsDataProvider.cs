/*
 * Builds and keeps current a tree with two roots for a tree view: one for repository connections
 * and one for connected project areas. The constructor subscribes to repository, project-area,
 * transport-error and collapse events before it populates anything. It then inserts the repository
 * root at index 0 and the project-area root at index 1, and fills each root from the repository
 * client and the process client. Finally it announces the finished item list. Later handlers find
 * the child item that matches an event's repository or project area, then add, remove, rename or
 * restate it, locking the root they change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.configure.events;
using com.ibm.team.process.ui.eteam;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.explorer.repositoryconnections.events;
using com.ibm.team.repository.explorer.repositoryconnections.resources;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.client;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.repository.explorer.repositoryconnections.handlers;
using com.ibm.team.process.common.events;
using com.ibm.team.process;
using com.ibm.team.foundation.ui.events;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    class ConnectionsDataProvider
    {
		/// <summary>
		/// Top-level list handed out by GetItems. repoItem and projectAreaItem stay null until the
		/// populate methods create them, and every event handler dereferences them.
		/// </summary>
		private TreeItems items;
		private TreeItem repoItem;
		private TreeItem projectAreaItem;

		public TreeItems GetItems() 
		{
			return items;
		}

		#region Member Variables

		/// <summary>
		/// Placeholder handles for the two root items; the project-area root context menu
		/// recognises a root by its Handle being a DummyHandle.
		/// </summary>
		private DummyHandle repoConnHandle = new DummyHandle();
		private DummyHandle projectAreaHandle = new DummyHandle();
        private IProcessClient processClient = ProcessFactory.GetProcessClient();
        private ITeamRepositoryClient teamRepositoryClient = TeamPlatform.GetTeamRepositoryClient();
		private ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
        private IProcessEventMediator processEventMediator = ProcessEventMediator.DefaultInstance;
		private object lockinstance = new object();
		private TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;

		#endregion

		#region Constructor

		public ConnectionsDataProvider()
        {
            items = new TreeItems();
			items.Clear();

			// Repository event subscriptions
			mediator.RepositoryAdded += RepositoryAdded;
			mediator.RepositoryRemoved += RepositoryRemoved;
			mediator.RepositoryLoggingIn += RepositoryLoggingIn;
			mediator.RepositoryLoggedIn += RepositoryLoggedIn;
			mediator.RepositoryLoggedOut += RepositoryLoggedOut;
			mediator.RepositoryLoginError += RepositoryLoginError;
			mediator.RepositoryLoginCanceled += RepositoryLoginCancel;
			mediator.RepositoryConnectionPropertiesChanged += RepositoryPropertiesChanged;

			// Project Area event subscriptions
			processEventMediator.ProjectAreasConnected += ProjectAreaConnected;
			processEventMediator.ProjectAreaDisconnected += ProjectAreaDisconnected;
			processEventMediator.ProjectAreaLoggedOut += ProjectAreaLoggedOut;
            processEventMediator.ProjectAreasLoggedIn += ProjectAreaLoggedIn;

			// Transport Error event mediator
			transportMediator.ScmLoginError+=transportMediator_ScmLoginError;

            // Collapse All Tree Nodes event mediator
            ProcessUIEventMediator.DefaultInstance.CollapseAllNodes += CollapseAllNodes;
            
			// Runs after all subscriptions, so changes raised from here on reach the handlers
			// above.
			PopulateTreeViewItems();
		}

		private void PopulateTreeViewItems()
        {
			PopulateRepoConnectionTreeItems();
			PopulateProjectAreaTreeItems();
			// Raised only after both roots are filled, so listeners receive the complete two-root
			// list.
			RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCConnectionsLoaded(new TreeLoadedEventArgs(items));
		}

		#endregion

		#region Populate "Connections" Tree Items

		/// <summary>
		/// Populates Repository Connections Tree Items
		/// </summary>
		private void PopulateRepoConnectionTreeItems()
		{
			// The root is created only once, so calling this again rebuilds the children without
			// adding a second root. Index 0 and GroupOrder 1 put repository connections first.
			if (repoItem == null)
            {
				repoItem = new TATreeItem(RepositoryConnectionsNamespaceResources.REPOSITORY_CONNECTIONS_TITLE, TATreeItemType.parent, null, repoConnHandle);
                ((TATreeItem)repoItem).GroupOrder = 1;
				lock (items)
				{
                    items.Insert(0, repoItem);
				}
			}
			// Rebuilds every repository child from scratch, including when the root already
			// existed.
			PopulateRepoObjects();
		}

		/// <summary>
		/// Populates Project Area Tree Items
		/// </summary>
		private void PopulateProjectAreaTreeItems()
		{
			// Created once, like the repository root.
			if (projectAreaItem == null)
            {
				projectAreaItem = new TATreeItem(RepositoryConnectionsNamespaceResources.PROJECT_AREA_ROOT, TATreeItemType.projectAreaParent, null, projectAreaHandle);
                ((TATreeItem)projectAreaItem).GroupOrder = 2;
                lock (items)
				{
					// Index 1 relies on the repository root already sitting at index 0, so
					// PopulateRepoConnectionTreeItems must run first.
					items.Insert(1, projectAreaItem);
				}
			}
			List<ProjectAreaWorkingCopy> paArray = processClient.GetConnectedProjectAreas();
			// Unlike the repository children, existing project-area children are not cleared;
			// AddProjectAreas skips any area already in the tree.
			AddProjectAreas(paArray);
		}

		/// <summary>
		/// Scans through the repository list to populate repository objects
		/// Called from PopulateRepoConnectionTreeItems which was called from PopulateTreeViewItems()
		/// </summary>
		private void PopulateRepoObjects()
		{
			// Clearing first means repositories that are no longer registered drop out of the
			// tree.
			repoItem.Clear();
            List<ITeamRepository> repoArray = new List<ITeamRepository>(teamRepositoryClient.GetTeamRepositories());
            if ((repoArray != null) && (repoArray.Count > 0))
            {
                foreach (ITeamRepository repo in repoArray)
                {
                    AddARepositoryObject(repo);
                }

            }
		}
			
		/// <summary>
		/// Picks the icon and the logged-in flag from the repository's current state and places the
		/// item by name under the repository root. For example, a repository in LOGGED_OUT with
		/// ErrorState other than NO_ERROR gets the logged-out icon plus the same error flags and
		/// message that RepositoryLoginError applies. A repository in LOGGING_IN gets the
		/// logged-out icon with no error flags.
		/// </summary>
		private void AddARepositoryObject(ITeamRepository repo)
        {
			string displayName = repo.ConnectionInfo.DisplayName;
			TATreeItem treeItem = null;
			if (repo.State != TeamRepositoryState.LOGGED_IN)
            {
				treeItem = new TATreeItem(displayName, TATreeItemType.repo, ProcessImageCollection.GetImageUri("repository_rep.gif"), repoItem, repo, false);
				// If there is an error state then LOGGED_OUT means there is an error
				if ((repo.ErrorState != TeamRepositoryErrorState.NO_ERROR) && (repo.State == TeamRepositoryState.LOGGED_OUT))
                {
					treeItem.UpdateRepositoryState(false, false, true, true, false, repo.ErrorMessage);
				}
            } 
			else 
			{
				treeItem = new TATreeItem(displayName, TATreeItemType.repo, ProcessImageCollection.GetImageUri("repository_logged_in.gif"), repoItem, repo, true);
			}
			lock (repoItem) 
			{
				// Locks repoItem, the same object the add and remove handlers lock, so
				// name-ordered insertion does not interleave with another change to the repository
				// children.
				TreeItem.InsertByName(repoItem, treeItem);
			}	
		}
		#endregion

		#region Process PA and Repo Events


        /// <summary>
        /// Logging in or out only refreshes items already in the tree. Project areas that were
        /// never added are ignored here.
        /// </summary>
        private void ProjectAreaLoggedIn(Object sender, ProjectAreaOperationEventArgs e)
        {
            if (e != null)
            {
                List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
                if (paList != null)
                {
                    RefreshProjectAreas(paList);
                }
            }
        }

        private void RefreshProjectAreas(List<ProjectAreaWorkingCopy> paList)
        {
            foreach (ProjectAreaWorkingCopy pa in paList)
            {
                TATreeItem item = this.FindProjectArea(pa);
                if (item != null)
                {
                    this.SetPAItemProperties(pa, item);
                }
            }
        }

        /// <summary>
        /// Locks the project-area root around the update, matching the lock taken by insertions and
        /// removals.
        /// </summary>
        private void SetPAItemProperties(ProjectAreaWorkingCopy projectArea, TATreeItem paItem)
        {
            lock (projectAreaItem)
            {
                paItem.UpdateProjectAreaInformation(projectArea);
            }
        }

		private void ProjectAreaLoggedOut(Object sender, ProjectAreaOperationEventArgs e)
		{
			if(e != null)
			{
				List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
				if(paList!=null)
				{
					RefreshProjectAreas(paList);
				}
			}
		}
		
		/// <summary>
		/// Newly connected project areas are added, not refreshed; areas that are already present
		/// are left unchanged.
		/// </summary>
		private void ProjectAreaConnected(Object sender, ProjectAreaOperationEventArgs e)
		{
			if(e!= null)
			{
				List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
				if(paList!=null)
				{
					AddProjectAreas(paList);
				}
			}
		}

		/// <summary>
		/// Skips any project area that FindProjectArea already locates, which prevents duplicates.
		/// An INITIALIZED area gets the normal icon and false as the last argument. Every other
		/// state gets the uninitialized icon and true.
		/// </summary>
		private void AddProjectAreas(List<ProjectAreaWorkingCopy> paList)
		{
			foreach (ProjectAreaWorkingCopy pa in paList)
			{
				TreeItem projItem = this.FindProjectArea(pa);
				if(projItem == null)
				{
					String paName = pa.DisplayName;
					TATreeItem ti = null;
					if(pa.State == ProjectAreaState.INITIALIZED)
					{
						ti = new TATreeItem(paName, TATreeItemType.projectArea, ProcessImageCollection.GetImageUri("projectarea_obj.gif"), projectAreaItem, pa, false);
					}
					else
					{
						ti = new TATreeItem(paName, TATreeItemType.projectArea, ProcessImageCollection.GetImageUri("uninitialized_pa_obj.gif"), projectAreaItem, pa, true);
					}
					lock(projectAreaItem)
					{
						TreeItem.InsertByName(projectAreaItem, ti);
					}
				}		
			}
		}

		/// <summary>
		/// Walks the project-area root's children and returns the first one whose handle is a
		/// ProjectAreaWorkingCopy equal to the argument under ProjectAreaComparer. Children with
		/// other handle types are skipped, and it returns null when nothing matches.
		/// </summary>
		private TATreeItem FindProjectArea(ProjectAreaWorkingCopy projectArea)
		{
            IList<TreeItem> repos;
            lock (projectAreaItem.SubItems)
            {
                repos = projectAreaItem.SubItems;
                foreach (TreeItem repo in repos)
                {
                    if (repo.Handle is ProjectAreaWorkingCopy && new ProjectAreaComparer().Equals(projectArea, (repo.Handle as ProjectAreaWorkingCopy)))
                    {
                        return repo as TATreeItem;
                    }
                }
            }
            return null;
		}

        private void ProjectAreaDisconnected(Object sender, ProjectAreaOperationEventArgs e)
		{
			if(e != null)
			{
				List<ProjectAreaWorkingCopy> paList = e.GetProjectAreas();
				if(paList!=null)
				{
					RemoveProjectAreas(paList);
				}
			}
		}

		/// <summary>
		/// Areas that are not found in the tree are silently ignored.
		/// </summary>
		private void RemoveProjectAreas(List<ProjectAreaWorkingCopy> paList)
		{
            List<TreeItem> removeItems = new List<TreeItem>();
            foreach (ProjectAreaWorkingCopy pa in paList)
            {
                // Do not lock while finding the item since it reads a lot of the tree
                TreeItem item = this.FindProjectArea(pa);
                if (item != null)
                {
                    removeItems.Add(item);
                }
            }
            // Remove all the items found in one go.
            lock (projectAreaItem)
            {
                foreach (TreeItem item in removeItems)
                {
                    projectAreaItem.Remove(item);
                }
            }

		}

        /// <summary>
        /// Expects the TreeView as sender; any other sender leaves the tree unchanged. Only the
        /// top-level roots are collapsed.
        /// </summary>
        private void CollapseAllNodes(object sender, EventArgs e)
        {
            var tview = sender as TreeView;
            if (sender is TreeView)
            {
                foreach (TreeItem root in items)
                {
                    var treeviewItem = tview.ItemContainerGenerator.ContainerFromItem(root) as TreeViewItem;
                    // A root without a generated container yields null and is skipped.
                    if (treeviewItem != null)
                        treeviewItem.IsExpanded = false;
                }
            }
       
        }

		/// <summary>
		/// Copies the repository's current display name onto its item. A repository with no item in
		/// the tree is ignored.
		/// </summary>
		private void RepositoryPropertiesChanged(Object sender, RepositoryOperationEventArgs e)
		{
			
			if (e.repository != null)
			{
				TATreeItem item = repoItem.FindSubItem(e.repository) as TATreeItem;
				String displayName = e.repository.ConnectionInfo.DisplayName;
				if (item != null)
				{
					item.Name = displayName;
				}
			}
		}

		private void RepositoryAdded(Object sender, RepositoryOperationEventArgs e)
		{
			if(e.repository!=null)
			{
				AddARepositoryObject(e.repository);
			}
		}

		private void RepositoryRemoved(Object sender, RepositoryOperationEventArgs e)
		{
			if(e.repository!=null)
			{
				TreeItem repoObj = repoItem.FindSubItem(e.repository);
				lock(repoItem)
				{
					repoItem.Remove(repoObj);
				}
			}
		}


		/// <summary>
		/// Across the login handlers, UpdateRepositoryState gets these flag patterns: logging in
		/// (true, false, false, false, false), logged in (false, true, false, false, false),
		/// cancelled (false, false, false, true, true), logged out (false, false, false, true,
		/// false). Errors use (false, false, true, true, false) with the message.
		/// </summary>
		private void RepositoryLoggingIn(Object sender, RepositoryOperationEventArgs e)
		{
			if (e.repository != null)
			{
				// Acts only while the repository still reports a logging-in state when the event
				// is handled.
				if (e.repository.State == TeamRepositoryState.LOGGING_IN || e.repository.State == TeamRepositoryState.LOGGING_IN_CANCELLED)
				{
					TreeItem repo = repoItem.FindSubItem(e.repository);
					if (repo != null)
					{
						TATreeItem repoObj = repo as TATreeItem;
						if(repoObj != null)
						{
							repoObj.UpdateRepositoryState(true, false, false, false, false, String.Empty);
						}
					}
				}
			}	
		}

		private void RepositoryLoggedIn(Object sender, RepositoryOperationEventArgs e)
		{
			if (e.repository != null)
			{
				// Acts only while the repository still reports LOGGED_IN when the event is
				// handled.
				if (e.repository.State == TeamRepositoryState.LOGGED_IN)
				{
					TreeItem repo = repoItem.FindSubItem(e.repository);
					if (repo != null)
					{
						lock(repo)
						{
							TATreeItem repoObj = repo as TATreeItem;
							if(repoObj != null)
							{
								repoObj.UpdateRepositoryState(false, true, false, false, false, String.Empty);
							}
						}
					}
				}
			}
		}
		
		private void RepositoryLoginCancel(Object sender, RepositoryOperationEventArgs e)
		{
			if (e.repository != null)
			{
				// Acts only while the repository still reports LOGIN_CANCELLED when the event is
				// handled.
				if (e.repository.State == TeamRepositoryState.LOGIN_CANCELLED)
				{
					TreeItem repo = repoItem.FindSubItem(e.repository);
					if (repo != null)
					{
						lock(repo)
						{
							TATreeItem repoObj = repo as TATreeItem;
							if(repoObj != null)
							{
								repoObj.UpdateRepositoryState(false, false, false, true, true, String.Empty);
							}
						}
					}
				}
			}
		}

		private void RepositoryLoggedOut(Object sender, RepositoryOperationEventArgs e)
		{
			if (e.repository != null)
			{
				if (e.repository.State == TeamRepositoryState.LOGGED_OUT)
				{
					TreeItem repo = repoItem.FindSubItem(e.repository);
					if(repo != null)
					{
						lock(repo)
						{
							TATreeItem repoObj = repo as TATreeItem;
							if(repoObj != null)
							{
								// A logout that carries an error state is shown with the error
								// flags and the repository's error message.
								if(e.repository.ErrorState != TeamRepositoryErrorState.NO_ERROR)
								{
									repoObj.UpdateRepositoryState(false, false, true, true, false, e.repository.ErrorMessage);
								}
								else
								{
									repoObj.UpdateRepositoryState(false, false, false, true, false, String.Empty);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlike the other login handlers, this one does not check the repository state; it always
		/// applies the error flags.
		/// </summary>
		private void RepositoryLoginError(Object sender, RepositoryOperationEventArgs e)
		{
			if (e.repository != null)
			{
				TreeItem repo = repoItem.FindSubItem(e.repository);
				if(repo != null)
				{
					TATreeItem repoObj = repo as TATreeItem;
					if(repoObj != null)
					{
						repoObj.UpdateRepositoryState(false, false, true, true, false, e.repository.ErrorMessage);
					}
				}
			}
		}

		/// <summary>
		/// A transport-level SCM login failure is shown the same way as a repository login error.
		/// </summary>
		private void transportMediator_ScmLoginError(Object sender, FailedRequestEventArgs e)
		{
			if (e.repository != null)
			{
				TreeItem repo = repoItem.FindSubItem(e.repository);
				if (repo != null)
				{
					TATreeItem repoObj = repo as TATreeItem;
					if (repoObj != null)
					{
						repoObj.UpdateRepositoryState(false, false, true, true, false, e.repository.ErrorMessage);
					}
				}
			}
	   }
	
		#endregion
	}
}
