/*
 * Code-behind for a WPF control that shows the repository connections tree, or an initial page
 * when the team repository client holds no repository. Expanding a node goes through a
 * PendingChildrenComputer that calls back ComputeChildrenForPendingNodes. Collapsing a
 * recalculable node replaces its children with a placeholder. Key, mouse, drag and context-menu
 * events on TATreeItem nodes are handled here, and for other nodes they are forwarded to
 * RepositoryConnectionsEventMediator. Platform mediator events switch between the initial page and
 * the tree, or show modal dialogs on the UI dispatcher, and navigation calls reach ParentControl
 * only after it has been assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.explorer.repositoryconnections.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.client;
using com.ibm.team.process.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.explorer.repositoryconnections.events;
using com.ibm.team.repository.explorer.repositoryconnections.contextmenus;
using com.ibm.team.process.ui;
using System.Threading;
using System.Diagnostics;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
	/// <summary>
	/// Control that shows the repository connections tree.
	/// </summary>
	public partial class Connections : UserControl, ISharedPageControl
	{
		/// <summary>
		/// Refreshed each time a context menu opens over a selected item; an empty list means
		/// nothing usable is selected.
		/// </summary>
		private List<TreeItem> currentSelectedTreeItems = new List<TreeItem>();

		/// <summary>
		/// Built in the constructor with this control's dispatcher; its children callback is
		/// ComputeChildrenForPendingNodes.
		/// </summary>
		PendingChildrenComputer pendingChildrenComputer;

		/// <summary>
		/// Set true by OnItemSelected and by a right-click on a node, and false by a right-click
		/// away from any node; it gates both the context menu and dragging.
		/// </summary>
		private bool isAnItemSelected = false;

		/// <summary>
		/// Subscribed in the constructor and detached again in RemoveSubscriptions.
		/// </summary>
		TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;

		/// <summary>
		/// True while the client holds at least one repository;
		/// SetRepositoryConnectionsInitialState uses it to choose between the initial page and the
		/// tree.
		/// </summary>
		bool connected = false;
        ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
        /// <summary>
        /// Recorded on left press and compared against later mouse positions to decide whether a
        /// drag has started.
        /// </summary>
        Point mouseLeftButtonPosition;

		/// <summary>
		/// Becomes true once ParentControl is assigned; every call forwarded to the parent checks
		/// it first.
		/// </summary>
		bool initialized = false;
		/// <summary>
		/// Static, so it is shared by every instance: while one login-error dialog is open, any
		/// further login errors show nothing.
		/// </summary>
		private static bool hasOpenScmErrorDialog = false;
        /// <summary>
        /// Shared instance that remembers which repository URIs have already had the server-renamed
        /// message.
        /// </summary>
        private ServerRenamedMessageDisplayHandler serverRenamedMesageDisplayHandler = ServerRenamedMessageDisplayHandler.DefaultInstance;

		#region Constructor

		public Connections()
		{
			// Must run first, because the handlers below are attached to TreeView_Connections,
			// which it creates.
			this.InitializeComponent();
			
			pendingChildrenComputer = new PendingChildrenComputer(this.Dispatcher);
			pendingChildrenComputer.ChildrenProviders += ComputeChildrenForPendingNodes;
			// Expanded events bubble up from every TreeViewItem, so this single handler on the
			// tree covers all nodes.
			TreeView_Connections.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(pendingChildrenComputer.OnNodeExpanded));
			// Passing false means collapse events already marked handled do not reach
			// OnNodeCollapsed.
			TreeView_Connections.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(this.OnNodeCollapsed), false);
			//Listen For Client/Server Errors
			transportMediator.ScmLoginError += new EventHandler<FailedRequestEventArgs>(transportMediator_ScmLoginError);
			mediator.RepositoryAdded += new EventHandler<RepositoryOperationEventArgs>(RepositoryAdded);
			mediator.RepositoryRemoved += new EventHandler<RepositoryOperationEventArgs>(RepositoryRemoved);
            mediator.ServerRenamed += new EventHandler<ServerRenamedEventArgs>(OnServerRenamed);
		}
		#endregion
		#region Events

		/// <summary>
		/// Repository Connections Loaded Event
		/// Sets initial page based on whether any connections exist
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnRepositoryConnectionsLoaded(object sender, RoutedEventArgs e)
		{
			ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
			List<ITeamRepository> connections = new List<ITeamRepository>(client.GetTeamRepositories());
			// For example, with zero repositories connected becomes false and the initial page is
			// shown in place of the tree.
			if (connections.Count == 0)
			{
				this.connected = false;
			}
			else
			{
				this.connected = true;
			}
			SetRepositoryConnectionsInitialState();
		}

		/// <summary>
		/// Executes tree operations on triggered mouse/key events
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				TreeView tree = (TreeView)e.Source;
				TreeItem item = (TreeItem)(tree.SelectedItem);
				// Enter on a TATreeItem does nothing; for any other node it is forwarded to the
				// mediator.
				if (!(item is TATreeItem))
				{
					RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCNodeEnterKeyClickedEvent(sender, e);
				}
			}
			else if (e.Key == Key.Delete)
			{
				TreeView tree = (TreeView)e.Source;
				TreeItem item = (TreeItem)(tree.SelectedItem);
				if (!(item is TATreeItem))
				{
					RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCNodeDeleteKeyClickedEvent(sender, e);
				}
				else
				{
					// Delete on a TATreeItem is handled here, and only removes something when the
					// node's handle is a repository.
					OnDeleteKeyPressed(item);
				}
			}
		}

		/// <summary>
		/// Loads context menu on context menu opening
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			CustomTreeView CustomTree = (CustomTreeView)e.Source;
			if (isAnItemSelected)
			{
				currentSelectedTreeItems = GetSelectedItems(CustomTree);
				// GetSelectedItems returns an empty list when nothing is selected or the selection
				// mixes types, and marking the event handled then suppresses the menu.
				if (currentSelectedTreeItems.Count == 0)
				{
					e.Handled = true;
					return;
				}
				bool triggerBubblingEvent = false;
				// Only the first item's type picks the menu, since GetSelectedItems returns items
				// only when Selection reports them all as one type.
				if (currentSelectedTreeItems[0] is TATreeItem)
				{
					TATreeItemType type = (((TATreeItem)currentSelectedTreeItems[0]).Type);
					if (type == TATreeItemType.STREAM)
					{
						RepositoryConnectionContextMenu.ExportContributorWrapper(e, CustomTree);
					}
					else if (type == TATreeItemType.REPOSITORY)
					{
						RepositoryConnectionsRootContextMenu.CreateRepositoryRootContextMenu(e, CustomTree);
					}
					else if (type == TATreeItemType.ROOT)
					{
						ProjectAreaRootContextMenu.CreateProjetAreaRootContextMenu(e, CustomTree);
					}
					else if (type == TATreeItemType.RTCPROJECTAREAITEM)
					{
						ProjectAreaContextMenu.ExportContributorWrapper(e, CustomTree);
					}
					else
					{
						// TATreeItem types with no menu here go on to the mediator, the same as
						// non-TA items.
						triggerBubblingEvent = true;
					}
				}
				// The mediator is raised only when no local menu was built, so a selection gets
				// its menu from just one source.
				if (!(currentSelectedTreeItems[0] is TATreeItem) || triggerBubblingEvent)
				{
					RepositoryConnectionsEventMediator.DefaultInstance.RaiseContextMenuWindowsRTCOpeningEvent(this, e);
				}
			}
		}

		/// <summary>
		/// Opens open dialog on select item double click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			TreeView tree = (TreeView)e.Source;
			TreeItem item = (TreeItem)(tree.SelectedItem);
			// Double-click acts only on non-TA nodes, through the mediator.
			if (!(item is TATreeItem))
			{
				RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCNodeDoubleClickedEvent(this, e);
			}
		}
		/// <summary>
		/// Gets selected items from custom tree view implementation
		/// </summary>
		/// <param name="treeView"></param>
		/// <returns></returns>
		private List<TreeItem> GetSelectedItems(CustomTreeView treeView)
		{
			List<object> selectedHandles = treeView.GetSelectedItems();
			List<TreeItem> returnItems = new List<TreeItem>();
			List<object> tempSelectedHandles = new List<object>();
			// With nothing selected it returns early, before a Selection is built.
			if (0 == selectedHandles.Count) return returnItems;
			foreach (object obj in selectedHandles)
			{
				// Objects that are not TreeItem are dropped, and only the handles of the items
				// kept are checked for type.
				if (obj is TreeItem)
				{
					returnItems.Add((TreeItem)obj);
					tempSelectedHandles.Add(((TreeItem)obj).Handle);
				}
			}
			Selection sel = Selection.Create(treeView, tempSelectedHandles);
			if (sel.AreAllOfSameType())
			{
				return returnItems;
			}
			// For example, selecting a stream together with a repository returns this empty list,
			// so callers treat a mixed selection like no selection.
			return new List<TreeItem>();
		}

		/// <summary>
		/// Sets isAnItemSelected variable on an item selection
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnItemSelected(object sender, RoutedEventArgs e)
		{
			// Tag keeps the element that raised the selection, so other code can reach the
			// selected visual item.
			this.TreeView_Connections.Tag = e.OriginalSource;
			isAnItemSelected = true;
		}

		/// <summary>
		/// Sets isAnItemSelected variable on mouse right button down
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e != null)
			{
				// Walks up from the clicked element to its TreeViewItem and selects it, so the
				// context menu acts on the node under the pointer rather than on the previous
				// selection.
				TreeViewItem item = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
				if (item != null)
				{
					item.IsSelected = true;
					isAnItemSelected = true;
				}
				else
				{
					isAnItemSelected = false;
				}
				// Handled is set in both branches, so the right press never passes beyond this
				// handler.
				e.Handled = true;
			}
		}

		/// <summary>
		///  Sets mouseLeftButtonPosition variable on mouse button left down
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e != null)
			{
				if (isAnItemSelected)
				{
					// Recorded only when an item is selected; otherwise the previous position is
					// kept.
					mouseLeftButtonPosition = e.GetPosition(null);
				}
			}

		}

		/// <summary>
		/// Triggers drag and drop event on preview mouse left button down mouse move
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (e != null)
			{
				// Get the current mouse position
				Point mousePos = e.GetPosition(null);
				Vector diff = mouseLeftButtonPosition - mousePos;

				// Both axes must pass their system minimum: a move of 10 px right and 0 px down
				// never starts a drag, because the Y difference is 0.
				if (e.LeftButton == MouseButtonState.Pressed &&
					(Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance) &&
					(Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
				{
					TreeView tree = (TreeView)e.Source;
					//If we realise that this check is limiting our drag and drop functionality,then we can remove the check in the future to make it more flexible
					if (isAnItemSelected && e.OriginalSource is TextBlock)
					{
						TreeItem item = (TreeItem)(tree.SelectedItem);
						if (!(item is TATreeItem)) RepositoryConnectionsEventMediator.DefaultInstance.RaiseOnDragTreeViewItemEvent(sender, e);
					}
				}
			}
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Delete key event on selected server node
		/// </summary>
		/// <param name="selectedTreeItem">Selected tree item</param>
		/// 
		private void OnDeleteKeyPressed(TreeItem selectedTreeItem)
		{
			object selectedItem = selectedTreeItem.Handle;
			// Only repository handles are deleted; other TA nodes ignore the Delete key.
			if (selectedItem is ITeamRepository)
			{
				DeleteRepository(selectedItem as ITeamRepository);
			}


		}

		/// <summary>
		/// Collapses tree on node collapsed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnNodeCollapsed(Object sender, RoutedEventArgs e)
		{
			TreeViewItem nodeCollapsed = (TreeViewItem)e.OriginalSource;
			TreeItem nodeHeader = (TreeItem)nodeCollapsed.Header;
			if (nodeHeader is TATreeItem)
			{
				TATreeItem nodeItem = (TATreeItem)nodeHeader;
				// Among TA nodes, only project area items and query nodes reset on collapse; other
				// types keep their loaded children.
				switch (nodeItem.Type)
				{
					case TATreeItemType.RTCPROJECTAREAITEM:
					case TATreeItemType.QUERY:
						nodeItem.Clear();
						// Loaded children are dropped and a single unresolved placeholder is
						// added, so the next expansion computes the children again instead of
						// showing old ones.
						nodeItem.Add(new UnresolvedChildrenPlaceholderItem(nodeItem));
						break;
				}
			}
			else if (nodeHeader is IRecalculableChildrenTATreeItem)
			{
				nodeHeader.Clear();
				nodeHeader.Add(new UnresolvedChildrenPlaceholderItem(nodeHeader));
			}
		}

		/// <summary>
		/// Computes children for expanded nodes
		/// </summary>
		/// <param name="parent">TreenItem</param>
		/// <param name="monitor">IProgressMonitor</param>
		/// <returns></returns>
		private List<TreeItem> ComputeChildrenForPendingNodes(TreeItem parent, IProgressMonitor monitor)
		{
			if (parent is TATreeItem)
			{
				TATreeItem nodeItem = (TATreeItem)parent;
				// Query and project sandbox TA nodes, and recalculable non-TA nodes, get their
				// children from mediator events that receive the monitor.
				switch (nodeItem.Type)
				{
					case TATreeItemType.QUERY:
						return RepositoryConnectionsEventMediator.DefaultInstance.RaiseMyWorkspacesWindowsRTCExpandedEvent(parent, monitor);
					case TATreeItemType.PROJECT_SANDBOX:
						return RepositoryConnectionsEventMediator.DefaultInstance.RaiseSandboxRootWindowsRTCExpandedEvent(parent, monitor);
				}
			}
			else if (parent is IRecalculableChildrenTATreeItem)
			{
				return RepositoryConnectionsEventMediator.DefaultInstance.RaiseWindowsRTCNodeExpandedEvent(parent, monitor);
			}
			// No provider receives the monitor in this case, so it is completed here before null
			// is returned.
			ProgressMonitorUtil.Done(monitor);
			return null;
		}

		/// <summary>
		/// Called whenever the Trasportmediator recieves an error pertaining to username/password.
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">authenticationErrorEvent</param>
		void transportMediator_ScmLoginError(object sender, FailedRequestEventArgs e)
		{
			if (this.Dispatcher != null)
			{
				// The login error can be raised off the UI thread, so the dialog work is queued on
				// the dispatcher without waiting for it.
				this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
				{
					if (e.repository != null)
					{
						try
						{
							// A client/server version mismatch gets its own dialog with version
							// details; any other error state goes through the generic exception
							// display.
							if (e.repository.ErrorState == TeamRepositoryErrorState.CLIENT_SERVER_VERSION_MISMATCH)
							{
								if (!hasOpenScmErrorDialog)
								{
                                    // The flag is set before the modal dialog opens and cleared
                                    // after it closes, and the catch below also clears it, so a
                                    // failed dialog does not block every later error.
                                    hasOpenScmErrorDialog = true;
                                    BasicMessageDialog basicMessageDialog = new BasicMessageDialog(this, RepositoryConnectionsNamespaceResources.CLIENT_SERVER_MISMATCH_TITLE, e.repository.ErrorMessage, System.Drawing.SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                                    TeamRepositoryException tre = e.innerException as TeamRepositoryException;
                                    string clientEclipseVersion = string.Empty;
                                    string serverEclipseVersion = string.Empty;
                                    string downloadURL = string.Empty;
                                    // Versions and download URL come from the inner
                                    // TeamRepositoryException's VersionMismatchData. If any level
                                    // is missing, for example innerException is not a
                                    // TeamRepositoryException, all three values stay empty
                                    // strings.
                                    if(tre != null)
                                    {
                                        TeamRepositoryException inner = tre.InnerException as TeamRepositoryException;
                                        if(inner != null && inner.VersionMismatchData != null)
                                        {
                                            clientEclipseVersion = inner.VersionMismatchData.ClientVersion ?? string.Empty;
                                            serverEclipseVersion = inner.VersionMismatchData.ServerVersion ?? string.Empty;
                                            downloadURL = inner.VersionMismatchData.DownloadURL ?? string.Empty;
                                        }
                                    }
                                    basicMessageDialog.SetDialogContent(new RepositoryLoginErrorControl(e.repository, serverEclipseVersion, clientEclipseVersion, RepositoryConnectionsNamespaceResources.CLIENT_INCOMPATIBLE_MESSAGE, downloadURL));
                                    WPFUtil.ShowModalDialog(basicMessageDialog);
									hasOpenScmErrorDialog = false;
								}
							}
							else
							{
								if (!hasOpenScmErrorDialog)
								{
									hasOpenScmErrorDialog = true;
									ExceptionHandler.DisplayException(this, RepositoryConnectionsNamespaceResources.CONNECTION_FAILED, e.repository.ErrorMessage, e.innerException);
									hasOpenScmErrorDialog = false;
								}
							}
						}
						catch (Exception exception)
						{
							hasOpenScmErrorDialog = false;
							// Written at Warning, which RTCTrace outputs only when one of its
							// switches is at Warning or above.
							RTCTrace.Msg(TraceLevel.Warning, "TeamRepositoryClient::transportMediator_ClientServerVersionMismatchError: exception handling AuthRequired errors " + exception);
						}
					}
				}));
			}
		}

        #region Repository Operations
		/// <summary>
		/// Sets the initial page based on the connected variable
		/// </summary>
		private void SetRepositoryConnectionsInitialState()
		{
			if (!this.connected)
			{
				// Hidden keeps the hidden element's layout space, so both elements keep their
				// place while the visible one switches.
				InitialPage.Visibility = Visibility.Visible;
				this.TreeView_Connections.Visibility = Visibility.Hidden;
			}
			else
			{
				InitialPage.Visibility = Visibility.Hidden;
				this.TreeView_Connections.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Deletes the current repository
		/// </summary>
		/// <param name="repository">ITeamRepository</param>
		private static void DeleteRepository(ITeamRepository repository)
		{
			ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
			try
			{
				// Logout failures are ignored. The repository is removed only if its state reads
				// DISCONNECTED afterwards, so one that is still connected stays registered.
				repository.Logout();
			}
			catch (Exception)
			{
				//do nothing
			}
			if (repository.State == TeamRepositoryState.DISCONNECTED)
			{
				client.RemoveTeamRepository(repository);
			}
		}
		/// <summary>
		/// Sets initial page when repository is added
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void RepositoryAdded(object sender, RepositoryOperationEventArgs e)
		{
			if (e.repository != null)
			{
				// The page switches only on the change from no repositories to some; later
				// additions change nothing.
				if (!this.connected)
				{
					this.connected = true;
					SetRepositoryConnectionsInitialState();
				}
			}
		}

		/// <summary>
		/// Sets initial page when repository is deleted(on logout) if there are no other repositories exist
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void RepositoryRemoved(object sender, RepositoryOperationEventArgs e)
		{
			if (e.repository != null)
			{
				ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
				// Recounts the client's repositories instead of tracking a count, so the initial
				// page returns only when the last one is gone.
				List<ITeamRepository> connections = new List<ITeamRepository>(client.GetTeamRepositories());
				if (connections.Count == 0)
				{
					this.connected = false;
					SetRepositoryConnectionsInitialState();
				}
			}
		}

		/// <summary>
		/// Triggered if the SCM server is renamed.  Displays message to the user informing them
		/// about the just occurred event.
		/// </summary>
		/// <param name="sender">IDEClientMediator</param>
		/// <param name="e">ClientEventArgs</param>
		void OnServerRenamed(object sender, ServerRenamedEventArgs e)
		{
			if (this.Dispatcher != null)
			{
				// Invoke waits for the UI work, so the raising thread is blocked until any modal
				// dialog shown here closes.
				this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (ThreadStart)(() =>
				{
					if (e.repository != null)
					{
						try
						{
                            // The first call for a URI records it and returns false, so every
                            // later event for that URI returns here, whatever its error state.
                            if (serverRenamedMesageDisplayHandler.IsMessageDisplayedForRepository(e.repository.ConnectionInfo.RepositoryURI)) return;                       
                            if (e.repository.ErrorState == TeamRepositoryErrorState.SERVER_RENAMED ||
                                e.repository.ErrorState == TeamRepositoryErrorState.SERVER_SELFMIGRATION_IN_PROGRESS)
                            {
                                // The dialog text is the rename message, the reason formatted with
                                // the repository's error message, then the advice after three line
                                // breaks.
                                string message = RepositoryCommonMessages.ServerRenamedMessage + " " + string.Format(RepositoryCommonMessages.ServerRenameReason, e.repository.ErrorMessage) + "\n\n\n" + RepositoryConnectionsNamespaceResources.ServerRenameShellAdvice;
                                BasicMessageDialog basicMessageDialog = new BasicMessageDialog(this, RepositoryCommonMessages.RestartRequired, message, System.Drawing.SystemIcons.Error, BasicMessageDialog.OK, MessageBoxResult.OK);
                                WPFUtil.ShowModalDialog(basicMessageDialog);
                            }
						}
						catch (Exception exception)
						{
							RTCTrace.Msg(TraceLevel.Warning, "Connections::OnServerRenamed: " + exception);
						}
					}
				}));
			}
		}
        #endregion
		#endregion
		#region ISharedPageControl Interface Implementation
		/// <summary>
		/// Sets the connections link as the second level and blanks the lower levels; each setter
		/// forwards to the parent once initialized.
		/// </summary>
		private void SetLinkData()
		{
			this.SecondLevelLink = RepositoryConnectionsNamespaceResources.Connections_Link;
			this.ThirdLevelLink = "";
			this.FourthLevelLink = "";
		}

		private void OnStartupViewClicked(object sender, RoutedEventArgs e)
		{
			SetStartupPageVisible();
		}

		private string secondLevelLink;
		private string thirdLevelLink;
		private string fourthLevelLink;

		public void SetStartupPageVisible()
		{
			// Does nothing until ParentControl has been assigned.
			if (initialized)
			{
				this.ParentControl.MakeVisible();
			}
		}

		public ISharedPageControl ParentControl
		{

			get
			{
				return parentControl;
			}

			set
			{
				// Assigning the parent is the only place initialized becomes true, which enables
				// all forwarding below.
				parentControl = value;
				initialized = true;
			}
		}

		public void MakeVisible()
		{
			this.Visibility = Visibility.Visible;
			this.SetTopPanel(RepositoryConnectionsNamespaceResources.TAN_Title, RepositoryConnectionsNamespaceResources.TAN_Summary);
			// LinksHandler must be assigned before this call; the page registers itself as the
			// handler's current page.
			this.LinksHandler.CurrentPage = this;
			this.SetLinkData();
		}

		public void SetTopPanel(String panelTitle, String panelSummary)
		{
			if (initialized == true)
			{
				this.ParentControl.SetTopPanel(panelTitle, panelSummary);
			}
		}

		public BrowseLinksHandler LinksHandler { get; set; }

		public void OnClickFirstLevelLink()
		{
			if (initialized == true)
			{
				this.ParentControl.MakeVisible();
			}
		}

		public void OnClickSecondLevelLink()
		{

		}

		public void OnClickThirdLevelLink()
		{

		}

		public void SetValidationError(string message)
		{
			if (initialized == true)
			{
				this.ParentControl.SetValidationError(message);
			}
		}

		public void ClearValidationError()
		{
			if (initialized == true)
			{
				this.ParentControl.ClearValidationError();
			}
		}

		/// <summary>
		/// Both accessors throw NotSupportedException, so callers must not read or write this link.
		/// </summary>
		public String FirstLevelLink
		{
			get
			{
				throw new NotSupportedException();
			}

			set
			{
				throw new NotSupportedException();
			}
		}

		public String SecondLevelLink
		{
			get
			{
				return secondLevelLink;
			}

			set
			{
				secondLevelLink = value;
				// Values set before initialization are stored here but never forwarded to the
				// parent afterwards.
				if (initialized == true)
				{
					this.ParentControl.SecondLevelLink = value;
				}
			}
		}

		public String ThirdLevelLink
		{
			get
			{
				return thirdLevelLink;
			}

			set
			{
				thirdLevelLink = value;
				if (initialized == true)
				{
					this.ParentControl.ThirdLevelLink = value;
				}
			}
		}

		public String FourthLevelLink
		{
			get
			{
				return fourthLevelLink;
			}

			set
			{
				fourthLevelLink = value;
				if (initialized == true)
				{
					this.ParentControl.FourthLevelLink = value;
				}
			}
		}

        private ISharedPageControl parentControl;
        #endregion
        #region Event Subscriptions
	
        ~Connections()
        {
            // Called from the finalizer as well as publicly, so the constructor's four
            // subscriptions are detached when this is cleaned up.
            RemoveSubscriptions();
        }

        public void RemoveSubscriptions()
        {
            // A new delegate for the same method on the same instance compares equal to the one
            // added, so -= removes the original subscription.
            transportMediator.ScmLoginError -= new EventHandler<FailedRequestEventArgs>(transportMediator_ScmLoginError);
            mediator.RepositoryAdded -= new EventHandler<RepositoryOperationEventArgs>(RepositoryAdded);
            mediator.RepositoryRemoved -= new EventHandler<RepositoryOperationEventArgs>(RepositoryRemoved);
            mediator.ServerRenamed -= new EventHandler<ServerRenamedEventArgs>(OnServerRenamed);
        }
        #endregion
	}    
}
