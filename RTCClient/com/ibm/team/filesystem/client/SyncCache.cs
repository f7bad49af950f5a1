/*
 * Holds one process-wide current sandbox and answers questions about synchronization state by
 * asking the SCM daemon through FilesystemClient.GetSync on every call, keeping no sync state
 * between calls. SetCurrentCopyFileArea must succeed before the queries that use the current
 * sandbox (outgoing, out-of-sync, unresolved) work; the others find their sandbox from a path by
 * walking up to a folder holding the metadata folder. Daemon paths are '/'-separated and relative
 * to the sandbox, so each is made a full local path with PathUtil and compared by IsAtOrBelow. The
 * only shared state is currentSandbox, used under sandboxLock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// The current sandbox and its synchronization state, which the SCM daemon computes: local changes,
    /// outgoing and incoming change sets of its workspaces, conflicts.
    /// </summary>
    public partial class SyncCache
    {
        /// <summary>
        /// Compared with the RemoteExceptionType of a failed GetSync to tell a corrupt sandbox from
        /// one to be migrated; any other remote type is only rethrown.
        /// </summary>
        private const string CORRUPTED = "com.ibm.team.filesystem.client.internal.CorruptedSandboxException";
        private const string MIGRATION = "com.ibm.team.filesystem.client.internal.SandboxMigrationException";

        private static readonly SyncCache instance = new SyncCache();

        /// <summary>
        /// Guards every read and write of currentSandbox, including the one in
        /// DisconnectCopyFileArea.
        /// </summary>
        private readonly object sandboxLock = new object();
        private SandboxWorkingCopy currentSandbox;

        public static SyncCache Instance
        {
            get { return instance; }
        }

        public SandboxWorkingCopy CurrentSandbox
        {
            get
            {
                lock (sandboxLock)
                {
                    return currentSandbox;
                }
            }
        }

        /// <returns>the path of the current sandbox, or null</returns>
        public string GetCopyFileArea()
        {
            // Read once through the locked property, so the null check and DisplayName use the
            // same object even if another thread changes the current sandbox.
            SandboxWorkingCopy sandbox = CurrentSandbox;
            return sandbox == null ? null : sandbox.DisplayName;
        }

        /// <summary>
        /// Makes the sandbox the current one; a new current sandbox is announced with its flow targets.
        /// A sandbox whose metadata the daemon cannot read is announced as corrupt (or to be migrated).
        /// </summary>
        public void SetCurrentCopyFileArea(string sandbox, IProgressMonitor monitor)
        {
            // Fails before asking the daemon when the folder holds no .jazz5 metadata folder.
            if (!SandboxUtil.IsAnExistingSandbox(sandbox))
            {
                throw new ResourceNotFoundException("Not a sandbox: " + sandbox);
            }
            SyncDTO sync;
            try
            {
                // Called before the lock is taken, so a slow daemon does not hold up readers of
                // CurrentSandbox; even choosing the sandbox that is already current queries the
                // daemon and can fail.
                sync = FilesystemClient.DefaultInstance.GetSync(sandbox, monitor);
            }
            catch (TeamRepositoryException e)
            {
                // The event tells listeners about corruption or migration, but the rethrow still
                // hands the failure to the caller and the current sandbox stays as it was.
                if (e.RemoteExceptionType == CORRUPTED || e.RemoteExceptionType == MIGRATION)
                {
                    SyncEventsMediator.DefaultInstance.OnSandboxCorruption(sandbox, e.RemoteExceptionType == MIGRATION);
                }
                throw;
            }
            lock (sandboxLock)
            {
                // Choosing the sandbox that is already current returns without a new working copy
                // or any event.
                if (currentSandbox != null && currentSandbox.DisplayName == sandbox)
                {
                    return;
                }
                currentSandbox = new SandboxWorkingCopy(sandbox);
            }
            // Events are raised after the lock is released: first the connection, then the flow
            // targets, one TargetWorkspace per workspace that has a flow target (an empty list
            // when none has).
            FilesystemEventMediator.DefaultInstance.OnSandboxConnected(sandbox);
            SyncEventsMediator.DefaultInstance.OnSyncTargetsChanged(sync.Workspaces
                .Where(w => w.FlowTargetItemId != null).Select(w => new TargetWorkspace(w.RepositoryUrl, w.FlowTargetItemId)).ToList());
        }

        /// <returns>the versionable ids of the local changes of the file, or of the files in the folder</returns>
        public string[] GetTargetVersionableIdsForLocalChange(string path, IProgressMonitor monitor)
        {
            // The sandbox comes from the path, not from the current sandbox. A change "/src/a.c"
            // in sandbox C:\sb becomes C:\sb\src\a.c, which is kept for the path C:\sb\src or
            // C:\sb\src\a.c.
            string sandbox = SandboxOf(path);
            string full = Path.GetFullPath(path);
            return Sync(sandbox, monitor).LocalChanges
                .Where(c => IsAtOrBelow(Path.Combine(sandbox, PathUtil.GetResourcePath(c.Path)), full))
                .Select(c => c.VersionableItemId).ToArray();
        }

        /// <summary>The current (last) outgoing change set of the component of each versionable that has one.</summary>
        public void GetActiveChangesetDataForOutgoingFiles(string[] versionableItemIds, out OutgoingFileSyncInformation[] syncInfos, IProgressMonitor monitor)
        {
            // Uses the current sandbox, so it throws ResourceNotFoundException when none is set.
            SyncDTO sync = Sync(GetCopyFileArea(), monitor);
            List<OutgoingFileSyncInformation> found = new List<OutgoingFileSyncInformation>();
            foreach (string versionableItemId in versionableItemIds)
            {
                LocalChangeSyncDTO local = sync.LocalChanges.FirstOrDefault(c => c.VersionableItemId == versionableItemId);
                foreach (WorkspaceSyncDTO workspace in sync.Workspaces)
                {
                    foreach (ComponentSyncDTO component in workspace.Components)
                    {
                        ChangeSetSyncDTO[] outgoing = component.Outgoing;
                        // A versionable with a local change matches only the workspace and
                        // component that change names; one without matches every component whose
                        // outgoing change sets list it.
                        bool holds = local != null ? local.WorkspaceItemId == workspace.WorkspaceItemId && local.ComponentItemId == component.ComponentItemId
                            : outgoing.Any(cs => cs.VersionableItemIds.Contains(versionableItemId));
                        // The last outgoing change set counts as the current one: for outgoing [A,
                        // B] the entry names B. A versionable can yield several entries or none,
                        // so the result need not line up with the input ids.
                        if (holds && outgoing.Length > 0)
                        {
                            found.Add(new OutgoingFileSyncInformation
                            {
                                wkspSyncDTO = workspace, compSyncDTO = component, changeSetSyncDTO = outgoing[outgoing.Length - 1],
                                changesetId = outgoing[outgoing.Length - 1].ChangeSetItemId
                            });
                        }
                    }
                }
            }
            syncInfos = found.ToArray();
        }

        /// <summary>The incoming change sets that change the versionables (of files at the paths of a sandbox).</summary>
        public void GetChangesetDataForIncomingFiles(string[] paths, string[] versionableItemIds, out IncomingFileSyncInformation[] syncInfos, IProgressMonitor monitor)
        {
            // Only the first path chooses the sandbox; with no paths the current sandbox is used.
            SyncDTO sync = Sync(paths.Length > 0 ? SandboxOf(paths[0]) : GetCopyFileArea(), monitor);
            // One entry per incoming change set, per workspace and component, that touches any of
            // the ids, however many of them it touches.
            syncInfos = (from workspace in sync.Workspaces
                         from component in workspace.Components
                         from changeSet in component.Incoming
                         where changeSet.VersionableItemIds.Intersect(versionableItemIds).Any()
                         select new IncomingFileSyncInformation { wkspSyncDTO = workspace, compSyncDTO = component, changeSetSyncDTO = changeSet, changesetId = changeSet.ChangeSetItemId })
                .ToArray();
        }

        /// <returns>whether a workspace of the sandbox flows to a target (something to accept from and deliver to)</returns>
        public bool AnyWorkspaceHasCurrentFlowTarget(string sandbox)
        {
            return Sync(sandbox, new NullProgressMonitor()).Workspaces.Any(w => w.FlowTargetItemId != null);
        }

        /// <returns>the workspaces of the current sandbox changed in the repository since the sandbox last saw them</returns>
        public List<string> GetOutOfSyncWorkspaceIds(IProgressMonitor monitor)
        {
            return Sync(GetCopyFileArea(), monitor).Workspaces.Where(w => w.OutOfSync).Select(w => w.WorkspaceItemId).ToList();
        }

        /// <returns>the local changes of the current sandbox that are not checked in</returns>
        public UnresolvedFileSyncInfo[] GetUnresolvedFiles(IProgressMonitor monitor)
        {
            string sandbox = GetCopyFileArea();
            SyncDTO sync = Sync(sandbox, monitor);
            // Repository URL and component name are looked up by id and stay null when no
            // workspace or component matches; only the Kind "deleted" sets deleted.
            return sync.LocalChanges.Select(c => new UnresolvedFileSyncInfo
            {
                sandboxPath = sandbox, path = Path.Combine(sandbox, PathUtil.GetResourcePath(c.Path)), versionId = c.VersionableItemId,
                repositoryUrl = sync.Workspaces.Where(w => w.WorkspaceItemId == c.WorkspaceItemId).Select(w => w.RepositoryUrl).FirstOrDefault(),
                workspaceItemId = c.WorkspaceItemId, componentItemId = c.ComponentItemId, deleted = c.Kind == "deleted",
                componentName = sync.Workspaces.SelectMany(w => w.Components).Where(k => k.ComponentItemId == c.ComponentItemId).Select(k => k.ComponentName).FirstOrDefault(),
                versionableItemType = c.VersionableItemType
            }).ToArray();
        }

        /// <returns>the synchronization state of a file or folder of a sandbox</returns>
        public SyncInfo GetSyncInfo(string path, IProgressMonitor monitor)
        {
            string sandbox = SandboxOf(path);
            // Properties and sync state come from two separate daemon calls.
            ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, monitor);
            SyncDTO sync = Sync(sandbox, monitor);
            string full = Path.GetFullPath(path);
            // Local changes at or below the path count, so a folder is Unresolved when any file
            // under it changed.
            LocalChangeSyncDTO[] local = sync.LocalChanges
                .Where(c => IsAtOrBelow(Path.Combine(sandbox, PathUtil.GetResourcePath(c.Path)), full)).ToArray();
            List<ComponentSyncDTO> components = sync.Workspaces.SelectMany(w => w.Components).ToList();
            // Outgoing and Incoming test only the item's own id, not the ids of files below a
            // folder; with no ItemId both are false.
            Func<ChangeSetSyncDTO[], bool> changes = sets => properties.ItemId != null && sets.Any(cs => cs.VersionableItemIds.Contains(properties.ItemId));
            // Conflict, unlike Outgoing and Incoming, compares conflict paths, so it holds for a
            // folder with a conflicting file under it.
            SyncInfo info = new SyncInfo
            {
                Shared = properties.Shared, Ignored = properties.Ignored, Unresolved = local.Length > 0, Addition = local.Any(c => c.Kind == "added"),
                Outgoing = components.Any(c => changes(c.Outgoing)), Incoming = components.Any(c => changes(c.Incoming)),
                Conflict = components.Any(c => c.Conflicts.Any(p => IsAtOrBelow(Path.Combine(sandbox, PathUtil.GetResourcePath(p)), full)))
            };
            // True when a local change at or below the path meets an incoming change set on the
            // item itself.
            info.LocalConflict = info.Unresolved && info.Incoming;
            return info;
        }

        /// <summary>
        /// A null sandbox, meaning none is current, becomes a ResourceNotFoundException instead of
        /// a daemon call.
        /// </summary>
        private static SyncDTO Sync(string sandbox, IProgressMonitor monitor)
        {
            if (sandbox == null)
            {
                throw new ResourceNotFoundException("No sandbox is set");
            }
            return FilesystemClient.DefaultInstance.GetSync(sandbox, monitor);
        }

        private static string SandboxOf(string path)
        {
            string sandbox = SandboxUtil.FindExistingSandboxInParentHieracrchy(path);
            if (sandbox == null)
            {
                throw new ResourceNotFoundException("Not in a sandbox: " + path);
            }
            return sandbox;
        }

        /// <summary>
        /// The folder must already be a full path; only path is normalized here. Appending the
        /// separator keeps C:\sb\srcx from counting as below C:\sb\src, while C:\sb\src itself and
        /// C:\sb\src\a.c do count.
        /// </summary>
        private static bool IsAtOrBelow(string path, string folder)
        {
            string full = Path.GetFullPath(path);
            return full == folder || full.StartsWith(folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
        }
    }
}
