/*
 * Shows the source-control status of one file or folder as a list of icon-and-text rows in a WPF
 * window. The constructor works out from the path whether the item is a file; for a file it also
 * reads the read-only attribute and looks up cached lock info. It then calls FillinStatusMessage,
 * which sets each prebuilt row's detail text from resources and adds only the rows whose flags are
 * set in the SandboxItemSyncInfo. The window closes on OK, and also on losing focus unless it was
 * opened with isDesktop true; the closed flag keeps Deactivated from calling Close again once
 * closing has begun.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using com.ibm.team.foundation.ui.dialogs; 

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.foundation.core.client;

namespace com.ibm.team.explorer.scm
{
	public partial class PendingChangesStatus : RTCWindow
	{		
		/// <summary>
		/// Bound to the list box. FillinStatusMessage fills it, and the order in which rows are
		/// added is the order in which they are shown.
		/// </summary>
		public WorkerThreadObservableCollection<ListBox_StatusDataItem> StatusListSource = new WorkerThreadObservableCollection<ListBox_StatusDataItem>();
		private SandboxItemSyncInfo syncInfo;
		private Boolean closed;
		/// <summary>
		/// Starts as true but is always overwritten by the constructor from the path.
		/// </summary>
		private Boolean isFile = true;
		/// <summary>
		/// Only set in the file branch, so for a folder it stays false and the read-only row is
		/// never added.
		/// </summary>
		private Boolean isFileReadOnly = false;
		/// <summary>
		/// Only looked up for files. When it is null, no cached lock is known; this picks the
		/// generic lock text and, on its own, does not add the Locked row.
		/// </summary>
		private LockedResourcesCache.LockedResourcesInfo lockInfo;
		private Boolean closeOnDeactivate;
		/// <summary>
		/// One status row. ImageStatus and StatusType are fixed when the row is built, while Status
		/// holds the detail text set later. Each setter raises PropertyChanged so bound controls
		/// refresh.
		/// </summary>
		public class ListBox_StatusDataItem : System.ComponentModel.INotifyPropertyChanged
		{
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
			protected void Notify(string propName)
			{
				// There are no subscribers until the row is bound, so the check avoids invoking a
				// null delegate.
				if (this.PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
				}
			}

			private System.Uri imageStatus;
			public System.Uri ImageStatus
			{
				get { return imageStatus; }
				set { imageStatus = value; Notify("ImageStatus"); }
			}

			private string status;
			public string Status
			{
				get { return status; }
				set { status = value; Notify("Status"); }
			}

			private string statusType;
			public string StatusType
			{
				get { return statusType; }
				set { statusType = value; Notify("StatusType"); }
			}

			public ListBox_StatusDataItem(Uri statusImage, String statusTypeText)
			{
				ImageStatus = statusImage;
				StatusType = statusTypeText;
			}
		}
		
		/// <summary>
		/// Every field that FillinStatusMessage reads (isFile, isFileReadOnly, lockInfo, syncInfo)
		/// must be set before it is called below.
		/// </summary>
		public PendingChangesStatus(DependencyObject parent, SandboxItemSyncInfo syncInfo, string path, Boolean isDesktop)
		{
			InitializeComponent();
			WPFUtil.ParentToWin32Window(parent, this);
			isFile = ResilientPath.IsFile(path);
			String resourceName = ResilientPath.GetFileName(ResilientPath.GetResilientPath(path));

			if (isFile)
			{
				TopPanelFile.Visibility = System.Windows.Visibility.Visible;
				TopPanelFolder.Visibility = System.Windows.Visibility.Collapsed;
				this.Title = String.Format(ScmWinExplorerResources.FILE_STATUS_WITH_NAME, resourceName);
				// The mask keeps only the ReadOnly bit. For example, Archive|ReadOnly masks to
				// ReadOnly, which gives true. File.GetAttributes throws if the path does not
				// exist.
				isFileReadOnly = (File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
				lockInfo = LockedResourcesCache.Instance.GetLockInfo(path);
			}
			else
			{
				TopPanelFile.Visibility = System.Windows.Visibility.Collapsed;
				TopPanelFolder.Visibility = System.Windows.Visibility.Visible;
				this.Title = String.Format(ScmWinExplorerResources.FOLDER_STATUS_WITH_NAME, resourceName);
				
			}
			this.syncInfo = syncInfo;
			closed = false;
			FillinStatusMessage();
			// The source is bound after the rows have been added.
			_ListBox_Status.ItemsSource = StatusListSource;
			this.Loaded += OnLoaded;
			closeOnDeactivate = !isDesktop; // don't close it if running in Windows Explorer Extension
			this.Deactivated += OnDeactivated;

		}

        private void OnDeactivated(object sender, EventArgs e)
        {
            // Deactivated can fire while the window is already closing, so closed stops a second
            // Close call.
            if (!closed && closeOnDeactivate) 
            {
            	 this.Close();
            }
        }

       private void OnLoaded(object sender, RoutedEventArgs e)
       {
           base.Focus();
       }

       protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Set before the base call, so any Deactivated raised during closing sees it.
			closed = true;
			base.OnClosing(e);
		}
		
		/**
		 *  Determine the status of selected item and fill into a status table so that we can display.
		 *  Support file or folder.
		 */
		private void FillinStatusMessage()
		{
			// Works in two phases: first it fills the Status text of the shared row objects for a
			// file or a folder, then it adds the rows selected by the sync flags.
			if (isFile)
			{
				_Status_Shared.Status = String.Format(ScmWinExplorerResources.SHARED_FILE);

				String lockedStatus = null;
				String readonlyStatus = null;
				// No cached lock, so the generic lock and read-only help texts are used.
				if (lockInfo == null)
				{
					lockedStatus = ScmWinExplorerResources.LOCKED_FILE;
					readonlyStatus = ScmWinExplorerResources.LOCK_READONLY_FILE;
				}
				else
				{
					String user = null;
					// If the current user holds the lock, the read-only explanation is left empty.
					// Otherwise the lock holder's contributor name is shown and the text explains
					// that the file is read-only because of the held lock.
					if (lockInfo.IsUserLock == true)
					{
						user = ScmWinExplorerResources.LOCKED_USER;
						readonlyStatus = String.Empty;
					}
					else
					{
						user = lockInfo.ContributorName;
						readonlyStatus = ScmWinExplorerResources.LOCKS_WERE_HELD_FILE;
					}

					lockedStatus = String.Format(ScmWinExplorerResources.LOCKED_FILE_INFO, user);
				}
					
				// Nested formatting: the lock sentence built above is placed inside the lock help
				// text.
				_Status_Locked.Status = String.Format(ScmWinExplorerResources.LOCKED_FILE_HELP, lockedStatus);
				_Status_ReadOnly.Status = String.Format(ScmWinExplorerResources.READONLY_FILE, readonlyStatus);
               
				
				_Status_Incoming.Status = String.Format(ScmWinExplorerResources.INCOMING_FILE);
				_Status_Ignored.Status = String.Format(ScmWinExplorerResources.IGNORED_FILE);
				// In disconnected mode the BASIC variants of the conflict, outgoing and unresolved
				// texts are used.
				if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.DISCONNECTED))
				{
					_Status_Conflict.Status = String.Format(ScmWinExplorerResources.CONFLICT_FILE_BASIC);
					_Status_Outgoing.Status = String.Format(ScmWinExplorerResources.OUTGOING_FILE_BASIC);
					_Status_Unresolved.Status = String.Format(ScmWinExplorerResources.UNRESOLVED_FILE_BASIC);
				}
				else
				{
					_Status_Conflict.Status = String.Format(ScmWinExplorerResources.CONFLICT_FILE);
					_Status_Outgoing.Status = String.Format(ScmWinExplorerResources.OUTGOING_FILE);
					_Status_Unresolved.Status = String.Format(ScmWinExplorerResources.UNRESOLVED_FILE);
				}
				
				_Status_LocalConflict.Status = String.Format(ScmWinExplorerResources.LOCAL_CONFLICT_STATUS_FILE);
			}
			else
			{
				
				// For a folder, the Changes row also gets its text. The ReadOnly row is left
				// untouched because it cannot be added for folders.
				_Status_Shared.Status = String.Format(ScmWinExplorerResources.SHARED_FOLDER);
				_Status_Locked.Status = String.Format(ScmWinExplorerResources.LOCKED_FOLDER);
				_Status_Incoming.Status = String.Format(ScmWinExplorerResources.INCOMING_FOLDER);
				_Status_Ignored.Status = String.Format(ScmWinExplorerResources.IGNORED_FOLDER);
				_Status_Changes.Status = String.Format(ScmWinExplorerResources.CHANGE);
				if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.DISCONNECTED))
				{
     
					_Status_Conflict.Status = String.Format(ScmWinExplorerResources.CONFLICT_FOLDER__BASIC);
					_Status_Outgoing.Status = String.Format(ScmWinExplorerResources.OUTGOING_FOLDER_BASIC);
					_Status_Unresolved.Status = String.Format(ScmWinExplorerResources.UNRESOLVED_FOLDER_BASIC);
				}
				else
				{
					_Status_Conflict.Status = String.Format(ScmWinExplorerResources.CONFLICT_FOLDER);
					_Status_Outgoing.Status = String.Format(ScmWinExplorerResources.OUTGOING_FOLDER);
					_Status_Unresolved.Status = String.Format(ScmWinExplorerResources.UNRESOLVED_FOLDER);
				}
				_Status_LocalConflict.Status = String.Format(ScmWinExplorerResources.LOCAL_CONFLICT_STATUS_FOLDER);

			}
			// The rows are added in this order: conflict, local conflict, unresolved, incoming,
			// outgoing, changes, locked, read-only, shared, ignored.
			if (syncInfo.Conflict)
			{
				StatusListSource.Add(_Status_Conflict);
			}
			
			if (syncInfo.LocalConflict)
			{
				StatusListSource.Add(_Status_LocalConflict);
			}
			
			if (syncInfo.Unresolved)
			{
				// Do not display unresolved status for conflict state. 
				if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.DISCONNECTED))
				{
					if (!syncInfo.Conflict)
					{
						StatusListSource.Add(_Status_Unresolved);
					}
				}
				else
				{
					// When connected, unresolved is shown even alongside a conflict.
					StatusListSource.Add(_Status_Unresolved);
				}
			}
			
					
			if (syncInfo.Incoming)
			{
				StatusListSource.Add(_Status_Incoming);
			}
					
			if (syncInfo.Outgoing)
			{
				if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.DISCONNECTED))
				{
					// In disconnected mode, outgoing is also hidden when the item is in conflict.
					if (!syncInfo.Conflict)
					{
						StatusListSource.Add(_Status_Outgoing);
					}
				}
				else
				{
					StatusListSource.Add(_Status_Outgoing);
				}
			}
			
			if (syncInfo.StructuralChanges)
			{
				StatusListSource.Add(_Status_Changes);
			}
			
			// Either source is enough. For example, if syncInfo.Locked is false but the cache
			// holds a lock for this file, the row is still added.
			if (syncInfo.Locked || (lockInfo != null))
			{
				StatusListSource.Add(_Status_Locked);
			}

            if (isFileReadOnly)
            {
                StatusListSource.Add(_Status_ReadOnly);
            }
			
			if (syncInfo.Shared)
			{
				if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.DISCONNECTED))
				{
					// In disconnected mode, shared is hidden for unresolved items.
					if (!syncInfo.Unresolved)
					{
						StatusListSource.Add(_Status_Shared);
					}
				}
				else
				{
					StatusListSource.Add(_Status_Shared);
				}
			}
			
			
			if (syncInfo.Ignored)
			{
				StatusListSource.Add(_Status_Ignored);
			}
			
					
		}

		/// <summary>
		/// These rows are created by field initializers, which run before the constructor body, so
		/// they exist when FillinStatusMessage sets their text and adds them.
		/// </summary>
		private ListBox_StatusDataItem _Status_Changes = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("change_obj.gif"), 
         																		  ScmWinExplorerResources.CHANGE_STATUS);
		private ListBox_StatusDataItem _Status_Unresolved = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("pending_under.gif"), 
		 																		  ScmWinExplorerResources.UNRESOLVED_STATUS);
		private ListBox_StatusDataItem _Status_Ignored = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("ignored_ovr.gif"),
		                                                                          ScmWinExplorerResources.IGNORED_STATUS);
		
		
		
		private ListBox_StatusDataItem _Status_Outgoing = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("outchg_obj.gif"),
		                                                                           ScmWinExplorerResources.OUTGOING_STATUS);
		
		
		private ListBox_StatusDataItem _Status_Incoming = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("inchg_obj.gif"),
		                                                                           ScmWinExplorerResources.INCOMING_STATUS);
		
		
		
		private ListBox_StatusDataItem _Status_Conflict = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("conf_ovr.gif"),
		                                                                           ScmWinExplorerResources.CONFLICT_STATUS);
		/// <summary>
		/// Uses the same icon as the conflict row; only the label differs.
		/// </summary>
		private ListBox_StatusDataItem _Status_LocalConflict = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("conf_ovr.gif"),
		                                                                                ScmWinExplorerResources.LOCAL_CONFLICT_STATUS);
		
		
		
		private ListBox_StatusDataItem _Status_Locked = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("locks.gif"),
		                                                                         ScmWinExplorerResources.LOCK_STATUS);
		
		private ListBox_StatusDataItem _Status_Shared = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("version_controlled.gif"),
		                                                                         ScmWinExplorerResources.SHARED_STATUS);

		private ListBox_StatusDataItem _Status_ReadOnly = new ListBox_StatusDataItem(ScmWinExplorerImageCollection.GetImageUri("read-only.gif"),
		                                                                         ScmWinExplorerResources.READONLY_STATUS);

		
		/// <summary>
		/// Close runs OnClosing, which sets closed.
		/// </summary>
		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			
			this.Close();
		}

	}

}
