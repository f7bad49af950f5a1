/*
 * Answers yes/no questions about a selection of FileItem objects, mostly "all", "none" and "any"
 * tests over each item's SyncInfo flags, its on-disk kind and its path. Each list method scans in
 * order and stops at the first item that settles the answer. An empty list gives true for every
 * "All" and "None" test and false for the "Has" and "Contains" tests. Most methods return false
 * for a null list, but several have no such guard. Besides the items, the checks read shared
 * singletons: SandboxInformatonCache.DefaultInstance, SyncCache.Instance,
 * LockedResourcesCache.Instance, TeamRepositoryClient.DefaultInstance and the current sandbox from
 * ScmWinExplorerUtils, plus file attributes from disk.
 */
using System;
using System.IO;
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.process.ui.authentication;
using  com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.io;



namespace com.ibm.team.explorer.scm.data
{

	public static class ResourceUtil
	{
        /// <summary>
        /// True when no item's SyncInfo has Ignored set. The loop reads SyncInfo on every item
        /// without a null test, so each item must carry one.
        /// </summary>
        public static bool AllResourcesUnIgnored(List<FileItem> items)
        {
			
			if (items == null)
			{
                return false;
			}

			foreach (FileItem item in items)
            {
                ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
                if (syncInfo.Ignored)
				{
					return false;
				}
            }
            return true;
        }
        /// <summary>
        /// An item passes only if it is Shared and also not Ignored, so a shared but ignored item
        /// makes the whole answer false.
        /// </summary>
        public static bool AllAreShared(List<FileItem> items)
        {
			
			if (items == null)
			{
                return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;

				if (!syncInfo.Shared)
				{
					return false;
				}
				if (syncInfo.Ignored)
				{
					return false;
				}
			}
			return true;
        }

        /// <summary>
        /// Looks only at the Shared flag. Ignored items that are not shared still count as
        /// unshared.
        /// </summary>
        public static bool AllAreUnShared(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
				if (syncInfo.Shared)
				{
					return false;
				}
			}
			return true;
        }



        /// <summary>
        /// Shared items are judged by the repository type string "folder". Unshared items are
        /// judged by IsDirectory on disk, because they have no versionable type yet.
        /// </summary>
        public static bool AllAreFolders(List<FileItem> items)
        {
			
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;

				if (syncInfo.Shared)
				{
					if (item.VersionableItemType.Equals("folder"))
					{
						continue;
					}
					return false;
				}
				if (!item.IsDirectory)
				{
					return false;
				}
			}
			return true;			
        }

        /// <summary>
        /// Every item must be a folder that is not top level. A shared non-folder, such as a file,
        /// makes the answer false, so this is stricter than the name suggests.
        /// </summary>
        public static bool NoneAreTopLevelFolders(List<FileItem> items)
        {

            if (items == null)
            {
                return false;
            }
            foreach (FileItem item in items)
            {
                ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;

                if (syncInfo.Shared)
                {
                    if (!item.VersionableItemType.Equals("folder"))
                    {
                        return false;
                    }
                  
                    // A shared folder below the top level passes and moves on to the next item; a
                    // shared top-level folder falls through to false.
                    if (!item.IsTopLevelItem)
                    {
                        continue;
                    }
                    return false;
                }

                if (!item.IsDirectory)
                {
                    return false;
                }

                // The current sandbox is fetched again for each unshared directory. It is needed
                // only on this branch because shared items already carry IsTopLevelItem.
                string curSandbox = ScmWinExplorerUtils.GetCurrentSandbox();
              
                if (ResilientPath.IsDirectChildOf(item.Path, curSandbox))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The mirror of NoneAreTopLevelFolders. Shared items must be top-level folders. Unshared
        /// items must be directories lying directly in the current sandbox.
        /// </summary>
        public static bool AllAreTopLevelFolders(List<FileItem> items)
        {

            if (items == null)
            {
                return false;
            }
            foreach (FileItem item in items)
            {
                ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;

                if (syncInfo.Shared)
                {
                    if (!item.VersionableItemType.Equals("folder"))
                    {
                        return false;
                    }

                    if (item.IsTopLevelItem)
                    {
                        continue;
                    }
                    return false;
                }

                if (!item.IsDirectory)
                {
                    return false;
                }
                string curSandbox = ScmWinExplorerUtils.GetCurrentSandbox();
              
                // For an unshared directory, being a direct child of the sandbox path stands in
                // for the IsTopLevelItem flag that shared items carry.
                if (!ResilientPath.IsDirectChildOf(item.Path, curSandbox))
                {
                    return false;
                }
             

            }
            return true;
        }


        
        /// <summary>
        /// True only when every item's SyncInfo has Ignored set.
        /// </summary>
        public static bool AllResourcesIgnored(List<FileItem> items)
        {
			
			if (items == null)
			{
                return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
				if (!syncInfo.Ignored)
				{
					return false;
				}
			}
			return true;
        }
        /// <summary>
        /// False as soon as any selected path is the current sandbox itself, so selecting the
        /// sandbox root rules out whatever this guards.
        /// </summary>
        public static bool SandboxNotIncluded(List<FileItem> items)
        {
			
			if (items == null)
			{
                return false;
			}
			foreach (FileItem item in items)
			{
                if (ScmWinExplorerUtils.IsCurrentSandbox(item.Path))
				{
					return false;
				}
			}
			return true;
        }

        /// <summary>
        /// Same split as AllAreFolders: the type string "file" for shared items and IsFile on disk
        /// for unshared ones.
        /// </summary>
        public static bool AllAreFiles(List<FileItem> items)
        {
			
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;

				if (syncInfo.Shared)
				{
					if (item.VersionableItemType.Equals("file"))
					{
						continue;
					}
					return false;
				}
				if (!item.IsFile)
				{
					return false;
				}
			}
			return true;
			
        }

        /// <summary>
        /// The first item fixes the root id and every later item must match it. For example, ids A,
        /// A, B fail at the third item. An item with a null or empty id fails at once.
        /// </summary>
        public static bool AllHaveSameShareRoot(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			string root = null;
			foreach (FileItem item in items)
			{
				// Root stays null only until the first item. A null or empty first id returns, so
				// the else branch handles every later item.
				if (root == null)
				{
					root = item.RootVersionableItemId;
					if (String.IsNullOrEmpty(root))
					{
						return false;
					}
				}
				else
				{
					if (String.IsNullOrEmpty(item.RootVersionableItemId))
					{
						return false;
					}
					// Uses string.Equals, an ordinal and case-sensitive comparison, so the ids
					// must match character for character.
					bool result = root.Equals(item.RootVersionableItemId);
					if (!result)
					{
						return false;
					}
				}
			}
			return true;
        }
        
        /// <summary>
        /// True if any item is both top level and a file on disk. The check uses IsFile, not the
        /// versionable type string.
        /// </summary>
        public static bool HasTopLevelFile(List<FileItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                FileItem item = items[i];
                if (item.IsTopLevelItem && item.IsFile)
                {
                    return true;
                }
            }
            return false;
        }
        public static bool AllAreOutgoing(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
				if (!syncInfo.Outgoing)
				{
					return false;
				}
			}
			return true;
        }
        /// <summary>
        /// "Dirty" here means the Unresolved flag of the sync info.
        /// </summary>
        public static bool AllAreDirty(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
				if (!syncInfo.Unresolved)
				{
					return false;
				}
			}
			return true;
        }
        /// <summary>
        /// The inverse of AllAreDirty: any item with Unresolved set makes the answer false.
        /// </summary>
        public static bool NoneAreDirty(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
				if (syncInfo.Unresolved)
				{
					return false;
				}
			}
			return true;
        }
        /// <summary>
        /// A null entry in the list counts as failing. This is the only list check here that tests
        /// the items themselves for null.
        /// </summary>
        public static bool NoneHaveSymlinkParents(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				if (item == null)
				{
					return false;
				}
				if (item.HasSymlinkParent)
				{
					return false;
				}
			}
			return true;
        }        
        public static bool NoneAreSymlinks(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				if (item.IsSymlink)
				{
					return false;
				}
			}
			return true;
        }
        public static bool NoneAreOutgoing(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
				if (syncInfo.Outgoing)
				{
					return false;
				}
			}
			return true;
        }
        /// <summary>
        /// Membership is an exact key lookup of item.Path in the cache dictionary. A path spelled
        /// differently from the stored key does not match, unless the dictionary's comparer treats
        /// the two as equal.
        /// </summary>
        public static bool AllAreStructurallyUnresolved(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				if (!SandboxInformatonCache.DefaultInstance.StructurallyUnresolvedFoldersCache.ContainsKey(item.Path))
				{
					return false;
				}
			}
			return true;
        }
        /// <summary>
        /// Uses the same path-keyed cache as above; any hit makes the answer false.
        /// </summary>
        public static bool NoneAreStructurallyUnresolved(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				if (SandboxInformatonCache.DefaultInstance.StructurallyUnresolvedFoldersCache.ContainsKey(item.Path))
				{
					return false;
				}
			}
			return true;
        }

        /// <summary>
        /// True only when every item's SyncInfo has Incoming set.
        /// </summary>
        internal static bool AllAreIncoming(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
				if (!syncInfo.Incoming)
				{
					return false;
				}
			}
			return true;
        }




        /// <summary>
        /// Any item with Incoming set makes the answer false.
        /// </summary>
        internal static bool NoneAreIncoming(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
				if (syncInfo.Incoming)
				{
					return false;
				}
			}
			return true;
        }

		/// <summary>
		/// True if any item's file name is exactly ".jazzignore". The comparison is ordinal, so a
		/// name in different case does not match. A path ending in a separator yields an empty file
		/// name and never matches.
		/// </summary>
		internal static bool ContainsJazzIgnore(List<FileItem> items)
		{
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				string filename = Path.GetFileName(item.Path);
				if (filename.Equals(".jazzignore"))
				{
					return true;
				}		
			}
			return false;
		}
        /// <summary>
        /// True as soon as SandboxUtil reports any path as a .jazz folder.
        /// </summary>
        internal static bool HasDotJazzFolders(List<FileItem> items)
        {

            if (items == null)
            {
                return false;
            }
            foreach (FileItem item in items)
            {
                 
                if (SandboxUtil.IsDotJazzFolder(item.Path))
                {
                    return true;
                    
                }

            }
            return false;
        }
        /// <summary>
        /// Unshared items always fail. Shared items pass only when top level, and that can be a
        /// file or a folder.
        /// </summary>
        internal static bool AllAreTopLevelFilesOrFolders(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;

				// The condition is the same as !(Shared && IsTopLevelItem); the second Shared test
				// adds nothing to it.
				if (!syncInfo.Shared || (syncInfo.Shared && !item.IsTopLevelItem))
				{
					return false;
				}
			}
			return true;
		}
        /// <summary>
        /// Only the first item is examined, so the list must hold at least one item. An empty list
        /// makes the indexer throw ArgumentOutOfRangeException.
        /// </summary>
        internal static bool HasTopLevelItem(List<FileItem> items)
        {
			
			if (items[0].IsTopLevelItem)
			{
				return true;
			}

			return false;
        }

        /// <summary>
        /// Each item must pass IsTopLevelFolder and report loadedAs false. Because IsTopLevelFolder
        /// also accepts shared top-level files with loadedAs false, those pass here too.
        /// </summary>
        internal static bool AllAreTopLevelFoldersAndNotLoadedAs(List<FileItem> items)
        {
			
			foreach (FileItem item in items)
			{
				bool loadedAs = false;
				if (!IsTopLevelFolder(item, out loadedAs))
				{
					return false;
				}
				if (loadedAs)
				{
					return false;
				}
			}
			return true;
        }

        /// <summary>
        /// For shared items, true when the item is top level and its type is "folder" or "file".
        /// Only the folder case reports IsLoadedAs. For unshared items, true when the path lies
        /// directly in the sandbox named by SyncCache's CurrentSandbox.DisplayName. That is a
        /// different source from the ScmWinExplorerUtils sandbox used by the checks above.
        /// </summary>
        internal static bool IsTopLevelFolder(FileItem item, out bool loadedAs)
        {
			
			// The out value must be assigned on every path, so it starts false and only the shared
			// top-level folder branch overwrites it.
			loadedAs = false;

			ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
			if (syncInfo.Shared)
			{
				if (item.IsTopLevelItem && item.VersionableItemType.Equals("folder"))
				{
					loadedAs = item.IsLoadedAs;
					return true;
				}
				if (item.IsTopLevelItem && item.VersionableItemType.Equals("file"))
				{
					return true;
				}
				return false;
			}	
			else
			{
				string sandbox = SyncCache.Instance.CurrentSandbox.DisplayName;
				string path = item.Path;
				return ResilientPath.IsDirectChildOf(path, sandbox);
			}
		
        }

        /// <summary>
        /// The items argument is not used. The answer depends only on whether SyncCache has a copy
        /// file area, and a null or empty one counts as an empty sandbox.
        /// </summary>
        public static bool IsEmptySandbox(List<FileItem> items)
        {

			SyncCache cache = SyncCache.Instance;
			string copyFileArea = cache.GetCopyFileArea();
			if (String.IsNullOrEmpty(copyFileArea))
			{
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null and zero-length lists are treated alike as empty.
        /// </summary>
        public static bool IsEmptyItems(List<FileItem> items)
        {
            if(items==null)
            {
                return true;
            }
            if (items.Count == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The sandbox test runs first, so a missing copy file area fails the checks even when
        /// items are present. Either condition alone is enough to return true.
        /// </summary>
        public static bool PreRequisiteChecksFailed(List<FileItem> items)
        {
            if (IsEmptySandbox(items))
            {
                return true;
            }
            if (ResourceUtil.IsEmptyItems(items))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Accepts any IList. For each item, the repository URL must be non-empty, resolve to a
        /// repository, and that repository must report a logged-in session. Items sharing a URL are
        /// looked up and checked again, once per item.
        /// </summary>
        public static bool AllAreConnected(IList<FileItem> items)
        {
			
			foreach (FileItem item in items)
			{
				if (String.IsNullOrEmpty(item.RepositoryURL))
				{
					return false;
				}
				ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(item.RepositoryURL);
				if (repository == null)
				{
					return false;
				}

				bool connected = CommonLoginUtils.IsRepoLoggedIn(repository);
				if (!connected)
				{
					return false;
				}

			}
			return true;
        }

        /// <summary>
        /// "New" is the Added flag of each item's sync info.
        /// </summary>
        public static bool AllAreNew(List<FileItem> items)
        {
			
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;

				if (!syncInfo.Added)
				{
					return false;
				}

			}
			return true;
        }

        /// <summary>
        /// Any item with Added set makes the answer false.
        /// </summary>
        public static bool NoneAreNew(List<FileItem> items)
        {
			
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;

				if (syncInfo.Added)
				{
					return false;
				}

			}
			return true;
        }
        
        /// <summary>
        /// Calls HasNewAncestor once per item. Each call walks that item's parent folders, so deep
        /// selections do more cache lookups.
        /// </summary>
        public static bool NoneHaveNewAncestor(List<FileItem> items)
        {
            foreach (FileItem item in items)
            {
                if (HasNewAncestor(item))
                {
                    return false;
                }
            }
            return true;
        }
        public static bool AllHaveNewAncestor(List<FileItem> items)
        {
            foreach (FileItem item in items)
            {
                if (!HasNewAncestor(item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks upward from the item's containing directory and returns true at the first ancestor
        /// whose cached sync info is Added. The walk stops when it leaves the current sandbox or
        /// reaches the file system root. For example, with f.txt in folder b inside added folder a,
        /// it checks b and then a, and returns true.
        /// </summary>
        private static bool HasNewAncestor(FileItem item)
        {
            bool result = false;
            try
            {
                // FileInfo.Directory gives the containing directory even when the path names a
                // folder, so the item itself is never tested, only its ancestors.
                FileInfo fileInfo = new FileInfo(item.Path);
                DirectoryInfo parentDirInfo = fileInfo.Directory;
                while (parentDirInfo != null)
                {
                    String parentFullName = parentDirInfo.FullName;
                    //making sure we don't go above current sandbox
                    if (!ScmWinExplorerUtils.IsInCurrentSandbox(parentFullName))
                    {
                        break;
                    }
                    // An ancestor with no cache entry is skipped rather than treated as new, and
                    // the walk continues to its parent.
                    SandboxItemSyncInfo info = SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(parentFullName);
                    if (info != null)
                    {
                        if (info.Added)
                        {
                            result = true;
                            break;
                        }
                    }
                    parentDirInfo = parentDirInfo.Parent;

                }
            }
            catch (Exception e)
            {
                // Any exception, such as an invalid path given to FileInfo, is only traced. The
                // method then returns the result found so far, which is false unless an added
                // ancestor was already seen.
                RTCTrace.Exception(e);
            }
            return result;
        }
        /// <summary>
        /// True only when every item's SyncInfo has Conflict set.
        /// </summary>
        public static bool AllAreInConflict(List<FileItem> items)
        {
			
			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;

				if (!syncInfo.Conflict)
				{
					return false;
				}

			}
			return true;
        }

        

        /// <summary>
        /// Passes when each item has at least one of the states tested by HasInterestingState.
        /// Because the null overloads return false, a null item makes this false.
        /// </summary>
        public static bool AllHaveOneInterestingState(List<FileItem> items)
        {
            foreach (FileItem item in items)
            {
                if (!HasInterestingState(item))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// By the same null handling, null items count as having no interesting state and do not
        /// block a true answer.
        /// </summary>
        public static bool NoneHaveAnyInterestingState(List<FileItem> items)
        {
            foreach (FileItem item in items)
            {
                if(HasInterestingState(item))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// A null item yields false instead of throwing.
        /// </summary>
        public static bool HasInterestingState(FileItem item)
        {
            if (item == null)
            {
                return false;
            }
            return HasInterestingState(item.SyncInfo);
        }
        public static bool HasInterestingState(ScmWinExplorerSyncInfo syncInfo)
        {
            if (syncInfo == null)
            {
                return false;
            }
            // An item is interesting if any one of the five flags is set: Unresolved, Outgoing,
            // Incoming, Conflict or LocalConflict.
            return syncInfo.Unresolved || syncInfo.Outgoing || syncInfo.Incoming || syncInfo.Conflict || syncInfo.LocalConflict;
        }
        /// <summary>
        /// Reads attributes from disk for each item. A path that no longer exists makes
        /// File.GetAttributes throw, and the exception reaches the caller.
        /// </summary>
        public static bool AllAreReadOnly(List<FileItem> items)
        {
			
			foreach (FileItem item in items)
			{
				// Masks out the ReadOnly bit so that other attributes, such as Archive, do not
				// affect the test.
				bool readOnly = (File.GetAttributes(item.Path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;

				if (!readOnly)
				{
					return false;
				}

			}
			return true;
        }

        /// <summary>
        /// Each item must be Locked in its sync info. If the lock cache holds information for the
        /// path, that lock must also be a user lock. When there is no cached information, the
        /// Locked flag alone is enough.
        /// </summary>
        public static bool AllAreLocked(List<FileItem> items)
        {

			foreach (FileItem item in items)
			{
				ScmWinExplorerSyncInfo syncInfo = item.SyncInfo;
				if (!syncInfo.Locked)
				{
					return false;
				}
				LockedResourcesCache lrc = LockedResourcesCache.Instance;
				LockedResourcesCache.LockedResourcesInfo lockInfo = lrc.GetLockInfo(item.Path);


				if (lockInfo != null)
				{
					bool userLock = lockInfo.IsUserLock;

					if (!userLock)
					{
						return false;
					}
				}

			}
			return true;
        }
        /// <summary>
        /// The first item's parent directory becomes the reference, and every later item must
        /// report the same parent. For example, x.txt and y.txt in one folder pass, but a file in a
        /// subfolder of it fails. An empty path, or a path with no parent such as a drive root,
        /// makes the answer false.
        /// </summary>
        public static bool AllAreSiblings(List<FileItem> items)
        {
			
			if (items == null)
			{
				return false;
			}
			
			string parent = null;
			foreach (FileItem item in items)
			{
				if (String.IsNullOrEmpty(item.Path))
				{
					return false;
				}
                if (parent == null)
				{ 
					parent = ResilientPath.GetDirectoryName(item.Path);
					if (String.IsNullOrEmpty(parent))
					{
						return false;
					}
				} 
				else
                {
					// Plain ordinal string equality, so the parent strings must match exactly,
					// including case and trailing separators.
					bool result = parent.Equals(ResilientPath.GetDirectoryName(item.Path));

					if (!result)
					{
						return false;
					}
				}
			}
			return true;
        }

        


    }
}
