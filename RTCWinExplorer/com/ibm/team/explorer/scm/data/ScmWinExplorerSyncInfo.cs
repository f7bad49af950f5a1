/*
 * Holds the source-control state flags for one path, gathered from sandbox sync info, plain sync
 * info, resource properties and a lock lookup. The constructor takes the folder or file sync info
 * from the sandbox cache, copies its flags, then, for files only, overwrites the shared, ignored
 * and unresolved flags from the resource properties. It sets the lock flag last. Setters are
 * private, so the flags change only through the Update methods and the static builders. The two
 * static converters map these flags to and from SandboxItemSyncInfo.
 */
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource; 

namespace com.ibm.team.explorer.scm.data {

	public sealed class ScmWinExplorerSyncInfo {

		#region Sync Properties

		public bool Unresolved {
			get { return _mUnresolved; }
			private set { _mUnresolved = value; }
		}

		public bool Added {
			get { return _mAdded; }
			private set { _mAdded = value; }
		}

		public bool Deleted {
			get { return _mDeleted; }
			private set { _mDeleted = value; }
		}

		public bool Outgoing {
			get { return _mOutgoing; }
			private set { _mOutgoing = value; }
		}

		public bool Ignored {
			get { return _mIgnored; }
			private set { _mIgnored = value; }
		}

		public bool Shared {
			get { return _mShared; }
			private set { _mShared = value; }
		}

		public bool Incoming {
			get { return _mIncoming; }
			private set { _mIncoming = value; }
		}

		public bool Conflict {
			get { return _mConflict; }
			private set { _mConflict = value; }
		}

		public bool LocalConflict {
			get { return _mLocalConflict; }
			private set { _mLocalConflict = value; }
		}

		public bool Locked {
			get { return _mLocked; }
			private set { _mLocked = value; }
		}

		public bool StructuralChanges {
			get { return _mStructuralChanges; }
			private set { _mStructuralChanges = value; }
		}

		public bool DeepStructuralChanges {
			get { return _mDeepStructuralChanges; }
			private set { _mDeepStructuralChanges = value; }
		}

		/// <summary>
		/// Backing fields start as false, so any flag that no source sets reads as false.
		/// </summary>
		private bool _mUnresolved;
		private bool _mAdded;
		private bool _mDeleted;
		private bool _mOutgoing;
		private bool _mIgnored;
		private bool _mShared;
		private bool _mIncoming;
		private bool _mConflict;
		private bool _mLocalConflict;
		private bool _mLocked;
		private bool _mStructuralChanges;
		private bool _mDeepStructuralChanges;

		#endregion	

		#region Display Sync Properties

		/// <summary>
		/// Lists only the set flags, each followed by one space, in a fixed order. For example,
		/// Shared and Outgoing set give "Shared Outgoing ". LocalConflict, Added, Deleted and the
		/// two structural flags never appear.
		/// </summary>
		public override string ToString () {
			var builder = new System.Text.StringBuilder();
			if(Ignored) { builder.Append("Ignoreed "); }
			if(Unresolved) { builder.Append("Unresolved "); }
			if(Shared)     { builder.Append("Shared "); }
			if(Incoming)   { builder.Append("Incoming "); }
			if(Outgoing)   { builder.Append("Outgoing "); }
			if(Conflict)   { builder.Append("Conflict "); }
			if(Locked)     { builder.Append("Locked "); }
			return builder.ToString();
		}

		#endregion

		#region Init

		/// <summary>
		/// Stays empty for instances made by the private constructor, including those from
		/// GetDefaultSyncInfo and GetScmWinExplorerSyncInfo, so UpdateLockInfo on such an instance
		/// looks up an empty path.
		/// </summary>
		readonly string _mPath = string.Empty;

		private ScmWinExplorerSyncInfo() {}

		/// <summary>
		/// Returns an instance with every flag false and an empty path.
		/// </summary>
		public static ScmWinExplorerSyncInfo GetDefaultSyncInfo() {
			return new ScmWinExplorerSyncInfo();
		}
		public ScmWinExplorerSyncInfo(string path, ResourcePropertiesDTO dto, bool isDirectory) {
			_mPath = path;

			SandboxItemSyncInfo sandboxSyncinfo = null;
			// Folders ask the cache for the folder's own sync info, while files use the per-item
			// lookup.
			if(isDirectory) {
				sandboxSyncinfo = SandboxInformatonCache.DefaultInstance.GetOwnSandboxItemSyncInfoForFolder(path);
			} else {
				sandboxSyncinfo = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(path);
			}

			// No need to set syncinfo object, as setting all the properties removes the need to keep a reference on this object
			UpdateFromSyncInfo(sandboxSyncinfo, null);

			// Runs after the sync info copy so that, for files, the dto's Shared, Ignored and
			// Dirty values replace the cached ones; folders keep the cached values.
			if(!isDirectory && dto != null) {
				UpdateFromResourcePropertiesDto(dto);
			}

			// The lock state comes from its own lookup on the path and is not taken from the
			// cached sync info.
			UpdateLockInfo();
		}

		#endregion

		#region UI updates

		public void UpdateFromSyncInfo(SandboxItemSyncInfo sandboxSyncinfo, SyncInfo syncInfo) {

			// Sandbox sync info takes precedence. The plain SyncInfo is used only when the first
			// argument is null, and with both null nothing changes. The SyncInfo branch leaves
			// StructuralChanges, DeepStructuralChanges and Deleted at their earlier values.
			if(sandboxSyncinfo != null) {
				Incoming = sandboxSyncinfo.Incoming;
				Outgoing = sandboxSyncinfo.Outgoing;
				Conflict = sandboxSyncinfo.Conflict;
				LocalConflict = sandboxSyncinfo.LocalConflict;
				Shared = sandboxSyncinfo.Shared;
				Ignored = sandboxSyncinfo.Ignored;
				Unresolved = sandboxSyncinfo.Unresolved;
				StructuralChanges = sandboxSyncinfo.StructuralChanges;
				DeepStructuralChanges = sandboxSyncinfo.DeepStructuralChanges;
				Added = sandboxSyncinfo.Added;
				Deleted = sandboxSyncinfo.Deleted;

			} else if (syncInfo != null) {
				Incoming = syncInfo.Incoming;
				Outgoing = syncInfo.Outgoing;
				Conflict = syncInfo.Conflict;
				LocalConflict = syncInfo.LocalConflict;
				Shared = syncInfo.Shared;
				Ignored = syncInfo.Ignored;
				Unresolved = syncInfo.Unresolved;
				Added = syncInfo.Addition;
			}
		}

		/// <summary>
		/// The dto is dereferenced without a null check, so callers must pass a non-null value. Its
		/// Dirty value is what sets Unresolved.
		/// </summary>
		public void UpdateFromResourcePropertiesDto(ResourcePropertiesDTO dto) {
			Shared = dto.Shared;
			Ignored = dto.Ignored;
			Unresolved = dto.Dirty;
		}

		/// <summary>
		/// Resetting to false first means a lock removed since the last call is reflected when this
		/// runs again.
		/// </summary>
		public void UpdateLockInfo() {
			Locked = false;
			if(SandboxUtil.IsLocked(_mPath)) { Locked = true; }
		}

		/// <summary>
		/// Locked is copied from the sync info instead of being looked up. Added and Deleted are
		/// not copied, so they stay false, and the path is empty. The argument is dereferenced, so
		/// it must not be null.
		/// </summary>
		public static ScmWinExplorerSyncInfo GetScmWinExplorerSyncInfo(SandboxItemSyncInfo sandboxSyncInfo) {
			var scmSyncInfo = new ScmWinExplorerSyncInfo() {
				Conflict = sandboxSyncInfo.Conflict,
				LocalConflict = sandboxSyncInfo.LocalConflict,
				Ignored = sandboxSyncInfo.Ignored,
				Incoming = sandboxSyncInfo.Incoming,
				Locked = sandboxSyncInfo.Locked,
				Outgoing = sandboxSyncInfo.Outgoing,
				Shared = sandboxSyncInfo.Shared,
				Unresolved = sandboxSyncInfo.Unresolved,
				StructuralChanges = sandboxSyncInfo.StructuralChanges,
				DeepStructuralChanges = sandboxSyncInfo.DeepStructuralChanges
			};
			return scmSyncInfo;
		}

		/// <summary>
		/// Reverse of GetScmWinExplorerSyncInfo over the same ten flags; Added and Deleted are not
		/// carried across in either direction.
		/// </summary>
		public static SandboxItemSyncInfo GetSandboxItemSyncInfo(ScmWinExplorerSyncInfo winExplorerSyncInfo) {
			SandboxItemSyncInfo syncInfo = new SandboxItemSyncInfo() {
				Conflict = winExplorerSyncInfo.Conflict,
				LocalConflict = winExplorerSyncInfo.LocalConflict,
				Ignored = winExplorerSyncInfo.Ignored,
				Incoming = winExplorerSyncInfo.Incoming,
				Locked = winExplorerSyncInfo.Locked,
				Outgoing = winExplorerSyncInfo.Outgoing,
				Shared = winExplorerSyncInfo.Shared,
				Unresolved = winExplorerSyncInfo.Unresolved,
				StructuralChanges = winExplorerSyncInfo.StructuralChanges,
				DeepStructuralChanges = winExplorerSyncInfo.DeepStructuralChanges,
			};
			return syncInfo;
		}

		#endregion
	}

}
