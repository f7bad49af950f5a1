using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client.@internal;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// The client of the local SCM daemon, which keeps the sandboxes (copy file areas): resource properties,
    /// load, pending changes, check in, undo, lock, ignore, move, accept, deliver, discard, conflict resolution
    /// and remote content, done by the daemon on the sandbox files against the repository workspaces.
    /// The daemon's URL is the setting RTC_SCM_DAEMON_URL (environment).
    /// </summary>
    public partial class FilesystemClient
    {
        /// <summary>The setting (environment variable) holding the URL of the SCM daemon.</summary>
        public const string DAEMON_URL_SETTING = "RTC_SCM_DAEMON_URL";

        private static readonly object instanceLock = new object();
        private static FilesystemClient instance;

        private readonly Dictionary<string, IFilesystemRestClient> services = new Dictionary<string, IFilesystemRestClient>();
        private FileSystemWatcher watcher;

        private FilesystemClient()
        {
        }

        public static FilesystemClient DefaultInstance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new FilesystemClient();
                    }
                    return instance;
                }
            }
        }

        /// <summary>The path of the current sandbox, or null.</summary>
        public string CurrentSandbox
        {
            get { return SyncCache.Instance.GetCopyFileArea(); }
        }

        /// <summary>Sets the check-in policy of all sandboxes (copy file areas) of the daemon: auto check-in or not.</summary>
        public void SetCheckinPolicyOnAllCfas(bool autoCheckin, IProgressMonitor monitor)
        {
            ParmsCheckinPolicy parms = new ParmsCheckinPolicy();
            parms.autoCheckin = autoCheckin;
            Service().postCheckinPolicy(parms, monitor);
        }

        /// <returns>whether the daemon's policy is to check in the sandboxes' local changes automatically</returns>
        public bool IsAutoCheckinEnabled(IProgressMonitor monitor)
        {
            return Service().getCheckinPolicy(new ParmsCheckinPolicy(), monitor);
        }

        /// <summary>Watches the files of the current sandbox: a change (but in the metadata folder) raises FilesystemEventMediator.SandboxChanged.</summary>
        public void EnableSandboxListening(IProgressMonitor monitor)
        {
            string sandbox = CurrentSandbox;
            lock (services)
            {
                if (watcher != null)
                {
                    watcher.Dispose();
                    watcher = null;
                }
                if (sandbox == null)
                {
                    return;
                }
                watcher = new FileSystemWatcher(sandbox) { IncludeSubdirectories = true };
                FileSystemEventHandler changed = (sender, e) =>
                {
                    if (!e.FullPath.Contains(SandboxUtil.METADATA_FOLDER))
                    {
                        FilesystemEventMediator.DefaultInstance.OnSandboxChanged(sandbox);
                    }
                };
                watcher.Changed += changed;
                watcher.Created += changed;
                watcher.Deleted += changed;
                watcher.Renamed += (sender, e) => changed(sender, e);
                watcher.EnableRaisingEvents = true;
            }
        }

        /// <returns>the sandbox holding the path, or null when it is in none</returns>
        public string GetCopyFileArea(string path)
        {
            return SandboxUtil.FindExistingSandboxInParentHieracrchy(path);
        }

        public ResourcePropertiesDTO GetResourceProperties(string sandbox, string path, IProgressMonitor monitor)
        {
            ParmsResourceProperties parms = new ParmsResourceProperties();
            parms.sandboxPath = sandbox;
            parms.path = path;
            return Service().getResourceProperties(parms, monitor);
        }

        /// <returns>the URL of the repository with the id, as the daemon knows it from the shares it loaded</returns>
        public string GetRepositoryUrl(string repositoryId)
        {
            ParmsRepository parms = new ParmsRepository();
            parms.repositoryId = repositoryId;
            return Service().getRepositoryUrl(parms, new NullProgressMonitor());
        }

        /// <summary>Loads components of a repository workspace into a folder, which becomes a sandbox holding a share per root folder.</summary>
        public void Load(ITeamRepository repository, string sandbox, string workspaceItemId, string[] componentItemIds, IProgressMonitor monitor)
        {
            ParmsLoad parms = new ParmsLoad();
            parms.sandboxPath = sandbox;
            parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            parms.repositoryId = repository.RepositoryId;
            parms.workspaceItemId = workspaceItemId;
            parms.componentItemIds = componentItemIds;
            Service().postLoad(parms, monitor);
        }

        /// <summary>The local changes of the sandbox, and its workspaces against their flow targets.</summary>
        public SyncDTO GetSync(string sandbox, IProgressMonitor monitor)
        {
            ParmsSandbox parms = new ParmsSandbox();
            parms.sandboxPath = sandbox;
            return Service().getSync(parms, monitor);
        }

        /// <summary>
        /// Checks in the local changes of the versionables (and of the paths) into the change set, or into a new
        /// one with the comment when changeSetItemId is null. A dilemma handed in (as answered) is passed over.
        /// </summary>
        public CheckInResultDTO CheckInVersionables(string sandbox, string repositoryUrl, string workspaceItemId, string componentItemId,
            string changeSetItemId, string comment, string[] versionableItemIds, string[] paths, CommitDilemmaDTO answeredDilemma, IProgressMonitor monitor)
        {
            ParmsCheckin parms = new ParmsCheckin();
            parms.sandboxPath = sandbox;
            parms.workspaceItemId = workspaceItemId;
            parms.componentItemId = componentItemId;
            parms.changeSetItemId = changeSetItemId;
            parms.comment = comment;
            parms.versionableItemIds = versionableItemIds;
            parms.paths = paths;
            parms.ignoreDilemma = answeredDilemma != null;
            CheckInResultDTO result = Service().postCheckin(parms, monitor);
            if (result.OutOfSyncShares != null && result.OutOfSyncShares.Length > 0)
            {
                throw new WorkspaceOutofSyncException(result.OutOfSyncShares);
            }
            return result;
        }

        /// <summary>Undoes the local changes of the files: their base versions are put back.</summary>
        public void Undo(string sandbox, string[] paths, string[] versionableItemIds, IProgressMonitor monitor)
        {
            ParmsVersionables parms = new ParmsVersionables();
            parms.sandboxPath = sandbox;
            parms.paths = paths;
            parms.versionableItemIds = versionableItemIds;
            Service().postUndo(parms, monitor);
        }

        /// <summary>Locks (or unlocks) the files in the flow target of their workspace.</summary>
        public void LockResources(string sandbox, string[] paths, bool lockResources, IProgressMonitor monitor)
        {
            ParmsLock parms = new ParmsLock();
            parms.sandboxPath = sandbox;
            parms.paths = paths;
            parms.lockResources = lockResources;
            Service().postLock(parms, monitor);
            LockedResourcesCache.Instance.Clear();
        }

        /// <summary>Adds the files to the ignore list (.jazzignore) of their folder, or removes them from it.</summary>
        public void IgnoreResources(string sandbox, string[] paths, bool ignore, IProgressMonitor monitor)
        {
            ParmsIgnore parms = new ParmsIgnore();
            parms.sandboxPath = sandbox;
            parms.paths = paths;
            parms.ignore = ignore;
            Service().postIgnore(parms, monitor);
        }

        /// <summary>Moves or renames a file or folder of the sandbox; the move is a local change until checked in.</summary>
        public void Move(string sandbox, string sourcePath, string targetPath, IProgressMonitor monitor)
        {
            ParmsMove parms = new ParmsMove();
            parms.sandboxPath = sandbox;
            parms.sourcePath = sourcePath;
            parms.targetPath = targetPath;
            Service().postMove(parms, monitor);
        }

        public const string RESOLVE_MINE = "mine";
        public const string RESOLVE_PROPOSED = "proposed";
        public const string RESOLVE_MERGED = "merged";
        /// <summary>Resolves only a file made the same as the incoming version.</summary>
        public const string RESOLVE_AUTO = "auto";

        /// <summary>Accepts change sets incoming from the flow target (all when none are named) into the workspace and the sandbox.</summary>
        public void Accept(string sandbox, string workspaceItemId, string componentItemId, string[] changeSetItemIds, IProgressMonitor monitor)
        {
            Service().postAccept(ChangeSets(sandbox, workspaceItemId, componentItemId, changeSetItemIds), monitor);
        }

        /// <summary>Delivers outgoing change sets (all when none are named) of the workspace to its flow target.</summary>
        public void Deliver(string sandbox, string workspaceItemId, string componentItemId, string[] changeSetItemIds, IProgressMonitor monitor)
        {
            Service().postDeliver(ChangeSets(sandbox, workspaceItemId, componentItemId, changeSetItemIds), monitor);
        }

        /// <summary>Discards outgoing change sets (all when none are named) from the workspace; the sandbox's files follow.</summary>
        public void Discard(string sandbox, string workspaceItemId, string componentItemId, string[] changeSetItemIds, IProgressMonitor monitor)
        {
            Service().postDiscard(ChangeSets(sandbox, workspaceItemId, componentItemId, changeSetItemIds), monitor);
        }

        /// <summary>Resolves the conflicts of the files with RESOLVE_MINE, RESOLVE_PROPOSED, RESOLVE_MERGED or RESOLVE_AUTO.</summary>
        public void Resolve(string sandbox, string[] paths, string resolution, IProgressMonitor monitor)
        {
            ParmsResolve parms = new ParmsResolve();
            parms.sandboxPath = sandbox;
            parms.paths = paths;
            parms.resolution = resolution;
            Service().postResolve(parms, monitor);
        }

        public WorkspaceDetailsDTO GetWorkspaceDetails(ITeamRepository repository, string workspaceItemId, bool includeFlowTarget, bool includeComponents, IProgressMonitor monitor)
        {
            ParmsWorkspaceDetails parms = new ParmsWorkspaceDetails();
            parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            parms.workspaceItemId = workspaceItemId;
            parms.includeFlowTarget = includeFlowTarget;
            parms.includeComponents = includeComponents;
            return Service().getWorkspaceDetails(parms, monitor);
        }

        /// <summary>The flow target of the workspace (context) of a shared file, and what the sandbox knows of the file.</summary>
        public void GetFlowTargetInfo(ITeamRepository repository, string path, string sandboxPath, string contextItemId, string componentItemId,
            out string repositoryUrl, out bool isStream, out string workspaceItemId, out string workspaceName, out string pathItemId,
            out bool pendingChanges, out string shareId, out string iconUrl, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, "Getting the flow target", 3);
            try
            {
                WorkspaceDetailsDTO context = GetWorkspaceDetails(repository, contextItemId, true, false, new SubProgressMonitor(monitor, 1));
                if (context.FlowTargetItemId == null)
                {
                    throw new ResourceNotFoundException("The workspace " + context.Name + " has no flow target");
                }
                WorkspaceDetailsDTO target = GetWorkspaceDetails(repository, context.FlowTargetItemId, false, false, new SubProgressMonitor(monitor, 1));
                ResourcePropertiesDTO properties = GetResourceProperties(sandboxPath, path, new SubProgressMonitor(monitor, 1));
                repositoryUrl = target.RepositoryUrl;
                isStream = target.Stream;
                workspaceItemId = target.ItemId;
                workspaceName = target.Name;
                pathItemId = properties.ItemId;
                pendingChanges = properties.Dirty;
                shareId = properties.Share == null ? null : properties.Share.RootVersionableItemId;
                iconUrl = null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>The file at the remote path (relative, as PathUtil gives it) of the component in a workspace or stream.</summary>
        /// <exception cref="ResourceNotFoundException">there is no such file there</exception>
        public ScmVersionable GetRemoteItemInfo(ITeamRepository repository, string path, string sandboxPath, string contextItemId, string remoteWorkspaceItemId,
            string repositoryUrl, string componentItemId, string remotePath, IProgressMonitor monitor)
        {
            ParmsVersionable parms = new ParmsVersionable();
            parms.repositoryUrl = repositoryUrl;
            parms.workspaceItemId = remoteWorkspaceItemId;
            parms.componentItemId = componentItemId;
            parms.path = (remotePath ?? "").Replace(Path.DirectorySeparatorChar, '/');
            ScmVersionable versionable = Service().getVersionable(parms, monitor);
            if (versionable == null)
            {
                throw new ResourceNotFoundException("No file at " + remotePath + " in the remote workspace of " + path);
            }
            return versionable;
        }

        /// <returns>a temporary file of the name holding the content of the file's state</returns>
        public string GetRemoteFile(ITeamRepository repository, string workspaceItemId, string componentItemId, string itemId, string stateId, string fileName, IProgressMonitor monitor)
        {
            ParmsContent parms = new ParmsContent();
            parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            parms.workspaceItemId = workspaceItemId;
            parms.componentItemId = componentItemId;
            parms.itemId = itemId;
            parms.stateId = stateId;
            string content = Service().getContent(parms, monitor);
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, fileName);
            File.WriteAllText(file, content);
            return file;
        }

        /// <returns>the change sets that changed the shared file in its workspace, newest first</returns>
        public ChangeSetDTO[] GetFileHistory(ITeamRepository repository, string sandbox, string path, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, "Getting the history of " + path, 2);
            try
            {
                ResourcePropertiesDTO properties = GetResourceProperties(sandbox, path, new SubProgressMonitor(monitor, 1));
                if (!properties.Shared)
                {
                    throw new ResourceNotFoundException(path + " is not shared");
                }
                return ScmClient.DefaultInstance.GetFileHistory(repository, properties.Share.ContextItemId, properties.Share.ComponentItemId,
                    properties.ItemId, new SubProgressMonitor(monitor, 1)).ChangeSets;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>Associates the work items (item ids) with the change set of the workspace, or, when remove, takes the associations away.</summary>
        public void LinkWorkItems(string sandbox, string workspaceItemId, string componentItemId, string changeSetItemId, string[] workItemItemIds, bool remove, IProgressMonitor monitor)
        {
            ParmsLinkWorkItems parms = new ParmsLinkWorkItems();
            parms.sandboxPath = sandbox;
            parms.workspaceItemId = workspaceItemId;
            parms.componentItemId = componentItemId;
            parms.changeSetItemId = changeSetItemId;
            parms.workItemItemIds = workItemItemIds;
            parms.remove = remove;
            Service().postLinkWorkItems(parms, monitor);
        }

        /// <summary>Reverses the change set of the workspace: a new outgoing change set puts its files back as they were before it.</summary>
        public void Reverse(string sandbox, string workspaceItemId, string componentItemId, string changeSetItemId, IProgressMonitor monitor)
        {
            Service().postReverse(ChangeSets(sandbox, workspaceItemId, componentItemId, new[] { changeSetItemId }), monitor);
        }

        /// <summary>Takes the components of the workspace (all when none are named) out of the sandbox; with delete, their files go too.</summary>
        public void Unload(string sandbox, string workspaceItemId, string[] componentItemIds, bool delete, IProgressMonitor monitor)
        {
            ParmsUnload parms = new ParmsUnload();
            parms.sandboxPath = sandbox;
            parms.workspaceItemId = workspaceItemId;
            parms.componentItemIds = componentItemIds;
            parms.delete = delete;
            Service().postUnload(parms, monitor);
        }

        private static ParmsChangeSets ChangeSets(string sandbox, string workspaceItemId, string componentItemId, string[] changeSetItemIds)
        {
            ParmsChangeSets parms = new ParmsChangeSets();
            parms.sandboxPath = sandbox;
            parms.workspaceItemId = workspaceItemId;
            parms.componentItemId = componentItemId;
            parms.changeSetItemIds = changeSetItemIds;
            return parms;
        }

        private IFilesystemRestClient Service()
        {
            string url = Environment.GetEnvironmentVariable(DAEMON_URL_SETTING);
            if (string.IsNullOrEmpty(url))
            {
                throw new TeamRepositoryException("The SCM daemon is not configured: set " + DAEMON_URL_SETTING + " to its URL");
            }
            lock (services)
            {
                IFilesystemRestClient service;
                if (!services.TryGetValue(url, out service))
                {
                    service = DaemonRestInvocationProxy.CreateDaemonRestProxy<IFilesystemRestClient>(url);
                    services[url] = service;
                }
                return service;
            }
        }
    }
}
