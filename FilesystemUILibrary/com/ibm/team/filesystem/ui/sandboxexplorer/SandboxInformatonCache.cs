using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// The synchronization state of the items of the current sandbox that Explorer shows, computed from
    /// SyncCache on first use and recomputed by each refresh, which announces what changed. It also keeps
    /// the workspaces of the sandbox with the outgoing change sets of their components, and the folders
    /// with added or deleted items below them.
    /// </summary>
    public class SandboxInformatonCache
    {
        private static readonly object lockInstance = new object();
        private static SandboxInformatonCache instance;

        private readonly object cacheLock = new object();
        private readonly Dictionary<string, SandboxItemSyncInfo> items = new Dictionary<string, SandboxItemSyncInfo>();
        private string sandbox;
        private event EventHandler<AutoCheckinEventArgs> AutoCheckinChanges;

        private SandboxInformatonCache()
        {
            ChangesetInformationCache = new Dictionary<ChangeSetKey, List<ChangesetInfo>>();
            StructurallyUnresolvedFoldersCache = new Dictionary<string, SandboxItemSyncInfo>();
            CacheUpdates = new List<string>();
            FolderUpdates = new List<string>();
            AcceptedFoldersCache = new List<string>();
            UnresolvedFilesCache = new UnresolvedFileSyncInfo[0];
            WorkspacesCache = new WorkspaceSyncDTO[0];
        }

        public static SandboxInformatonCache DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SandboxInformatonCache();
                    }
                    return instance;
                }
            }
        }

        /// <summary>The outgoing change sets of each component (in its workspace) that has some.</summary>
        public Dictionary<ChangeSetKey, List<ChangesetInfo>> ChangesetInformationCache { get; private set; }

        /// <summary>The folders with added or deleted items below them that are not checked in.</summary>
        public Dictionary<string, SandboxItemSyncInfo> StructurallyUnresolvedFoldersCache { get; private set; }

        /// <summary>The local changes of the current sandbox that the last refresh found.</summary>
        public UnresolvedFileSyncInfo[] UnresolvedFilesCache { get; private set; }

        /// <summary>The workspaces of the current sandbox (repository, components, change sets) that the last refresh found.</summary>
        public WorkspaceSyncDTO[] WorkspacesCache { get; private set; }

        /// <summary>The items whose state the last refresh changed.</summary>
        public List<string> CacheUpdates { get; private set; }

        /// <summary>The folders of those items.</summary>
        public List<string> FolderUpdates { get; private set; }

        /// <summary>The folders of the items whose incoming changes were accepted since the refresh before.</summary>
        public List<string> AcceptedFoldersCache { get; private set; }

        /// <summary>Raised after each refresh.</summary>
        public event EventHandler<SandboxCacheEventArgs> SandboxCacheUpdated;

        /// <summary>The delegate gets the local changes found by each refresh, to check them in when the daemon's check-in policy is auto check-in.</summary>
        public void AddAutoCheckDelegate(EventHandler<AutoCheckinEventArgs> handler)
        {
            AutoCheckinChanges += handler;
        }

        public void RemoveAutoCheckinDelegate(EventHandler<AutoCheckinEventArgs> handler)
        {
            AutoCheckinChanges -= handler;
        }

        /// <returns>the state of the file, or null when it is in no sandbox</returns>
        public SandboxItemSyncInfo GetSandboxItemSyncInfo(string path)
        {
            string full = Path.GetFullPath(path);
            lock (cacheLock)
            {
                SandboxItemSyncInfo info;
                if (!items.TryGetValue(full, out info))
                {
                    info = Compute(full, new NullProgressMonitor());
                    if (info == null)
                    {
                        return null;
                    }
                    items[full] = info;
                }
                return info.Copy();
            }
        }

        /// <returns>the state of the folder itself, or null when it is in no sandbox</returns>
        public SandboxItemSyncInfo GetOwnSandboxItemSyncInfoForFolder(string path)
        {
            return GetSandboxItemSyncInfo(path);
        }

        /// <returns>the state of the folder with that of the items below it known to the cache</returns>
        public SandboxItemSyncInfo GetSandboxItemSyncInfoForFolder(string path)
        {
            SandboxItemSyncInfo info = GetSandboxItemSyncInfo(path);
            if (info == null)
            {
                return null;
            }
            string prefix = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            lock (cacheLock)
            {
                foreach (KeyValuePair<string, SandboxItemSyncInfo> item in items.Where(i => i.Key.StartsWith(prefix)))
                {
                    info.Incoming |= item.Value.Incoming;
                    info.Outgoing |= item.Value.Outgoing;
                    info.Conflict |= item.Value.Conflict;
                    info.LocalConflict |= item.Value.LocalConflict;
                    info.Unresolved |= item.Value.Unresolved;
                }
            }
            return info;
        }

        /// <summary>
        /// Recomputes the items of the sandbox known to the cache, the given paths and the local changes,
        /// then announces the changes.
        /// </summary>
        internal void Refresh(string sandboxPath, IList<string> paths, IProgressMonitor monitor)
        {
            sandboxPath = Path.GetFullPath(sandboxPath);
            string currentSandbox = SyncCache.Instance.GetCopyFileArea();
            bool current = currentSandbox != null && Path.GetFullPath(currentSandbox) == sandboxPath;
            UnresolvedFileSyncInfo[] unresolved = current ? SyncCache.Instance.GetUnresolvedFiles(monitor) : new UnresolvedFileSyncInfo[0];
            List<string> conflicts = new List<string>(), localConflicts = new List<string>(), incoming = new List<string>(), newUnresolved = new List<string>();
            lock (cacheLock)
            {
                if (sandbox != sandboxPath)
                {
                    items.Clear();
                    sandbox = sandboxPath;
                }
                Dictionary<string, SandboxItemSyncInfo> old = new Dictionary<string, SandboxItemSyncInfo>(items);
                IEnumerable<string> toCompute = old.Keys.Concat(unresolved.Select(u => Path.GetFullPath(u.path)))
                    .Concat((paths ?? new string[0]).Select(Path.GetFullPath)).Distinct().ToList();
                items.Clear();
                CacheUpdates.Clear();
                FolderUpdates.Clear();
                AcceptedFoldersCache.Clear();
                StructurallyUnresolvedFoldersCache.Clear();
                foreach (string path in toCompute)
                {
                    SandboxItemSyncInfo info = Compute(path, monitor);
                    if (info == null)
                    {
                        continue;
                    }
                    items[path] = info;
                    SandboxItemSyncInfo before;
                    old.TryGetValue(path, out before);
                    if (before == null || !info.SameAs(before))
                    {
                        CacheUpdates.Add(path);
                        AddFolder(FolderUpdates, path);
                        AddIf(conflicts, path, info.Conflict, before != null && before.Conflict);
                        AddIf(localConflicts, path, info.LocalConflict, before != null && before.LocalConflict);
                        AddIf(incoming, path, info.Incoming, before != null && before.Incoming);
                        AddIf(newUnresolved, path, info.Unresolved, before != null && before.Unresolved);
                        if (before != null && before.Incoming && !info.Incoming)
                        {
                            AddFolder(AcceptedFoldersCache, path);
                        }
                    }
                    if (info.Added || info.Deleted)
                    {
                        for (string folder = Path.GetDirectoryName(path); folder != null && folder.StartsWith(sandboxPath); folder = Path.GetDirectoryName(folder))
                        {
                            StructurallyUnresolvedFoldersCache[folder] = info;
                        }
                    }
                }
                foreach (KeyValuePair<string, SandboxItemSyncInfo> item in items)
                {
                    item.Value.DeepStructuralChanges = StructurallyUnresolvedFoldersCache.ContainsKey(item.Key);
                    item.Value.StructuralChanges |= items.Any(i => Path.GetDirectoryName(i.Key) == item.Key && (i.Value.Added || i.Value.Deleted));
                }
                ChangesetInformationCache.Clear();
                UnresolvedFilesCache = unresolved;
                WorkspacesCache = current ? FilesystemClient.DefaultInstance.GetSync(sandboxPath, monitor).Workspaces : new WorkspaceSyncDTO[0];
                foreach (WorkspaceSyncDTO workspace in WorkspacesCache)
                {
                    foreach (ComponentSyncDTO component in workspace.Components.Where(c => c.Outgoing.Length > 0))
                    {
                        ChangesetInformationCache[new ChangeSetKey(component.ComponentItemId, workspace.WorkspaceItemId)] = ChangesetInfo.From(component.Outgoing);
                    }
                }
            }
            EventHandler<SandboxCacheEventArgs> updated = SandboxCacheUpdated;
            if (updated != null)
            {
                updated(this, new SandboxCacheEventArgs());
            }
            SandboxExplorerEventMediator.DefaultInstance.OnRefresh(new List<string>(CacheUpdates), conflicts, localConflicts, incoming, newUnresolved);
            EventHandler<AutoCheckinEventArgs> autoCheckin = AutoCheckinChanges;
            if (autoCheckin != null && unresolved.Length > 0 && FilesystemClient.DefaultInstance.IsAutoCheckinEnabled(monitor))
            {
                autoCheckin(this, new AutoCheckinEventArgs(sandboxPath, unresolved.GroupBy(u => u.path).ToDictionary(g => g.Key, g => g.First())));
            }
        }

        /// <summary>Forgets the sandbox's items (it is no longer the current one); the views that show them hear of it.</summary>
        internal void Clear(string sandboxPath)
        {
            lock (cacheLock)
            {
                if (sandbox == Path.GetFullPath(sandboxPath))
                {
                    items.Clear();
                    ChangesetInformationCache.Clear();
                    UnresolvedFilesCache = new UnresolvedFileSyncInfo[0];
                    WorkspacesCache = new WorkspaceSyncDTO[0];
                    StructurallyUnresolvedFoldersCache.Clear();
                    sandbox = null;
                }
            }
            EventHandler<SandboxCacheEventArgs> updated = SandboxCacheUpdated;
            if (updated != null)
            {
                updated(this, new SandboxCacheEventArgs());
            }
        }

        private static SandboxItemSyncInfo Compute(string path, IProgressMonitor monitor)
        {
            if (SandboxUtil.FindExistingSandboxInParentHieracrchy(path) == null)
            {
                return null;
            }
            SyncInfo sync = SyncCache.Instance.GetSyncInfo(path, monitor);
            bool deleted = sync.Unresolved && !File.Exists(path) && !Directory.Exists(path);
            return new SandboxItemSyncInfo
            {
                Incoming = sync.Incoming,
                Outgoing = sync.Outgoing,
                Conflict = sync.Conflict,
                LocalConflict = sync.LocalConflict,
                Shared = sync.Shared,
                Ignored = sync.Ignored,
                Unresolved = sync.Unresolved,
                Added = sync.Addition,
                Deleted = deleted,
                StructuralChanges = sync.Addition || deleted,
                Locked = SandboxUtil.IsLocked(path)
            };
        }

        private static void AddIf(List<string> list, string path, bool now, bool before)
        {
            if (now && !before)
            {
                list.Add(path);
            }
        }

        private static void AddFolder(List<string> folders, string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (folder != null && !folders.Contains(folder))
            {
                folders.Add(folder);
            }
        }
    }

    /// <summary>The local changes of a sandbox found by a refresh, by full path, for automatic check-in.</summary>
    public class AutoCheckinEventArgs : EventArgs
    {
        public readonly string _sandbox;
        public readonly Dictionary<string, UnresolvedFileSyncInfo> _changes;

        public AutoCheckinEventArgs(string sandbox, Dictionary<string, UnresolvedFileSyncInfo> changes)
        {
            _sandbox = sandbox;
            _changes = changes;
        }
    }
}
