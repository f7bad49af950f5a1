using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.@internal;
using com.ibm.team.filesystem.client.rest;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// The client of the local SCM daemon, which keeps the sandboxes (copy file areas): resource properties,
    /// load, pending changes, check in, undo, lock, ignore and move, done by the daemon on the sandbox files
    /// against the repository workspaces. The daemon's URL is the setting RTC_SCM_DAEMON_URL (environment).
    /// </summary>
    public class FilesystemClient
    {
        /// <summary>The setting (environment variable) holding the URL of the SCM daemon.</summary>
        public const string DAEMON_URL_SETTING = "RTC_SCM_DAEMON_URL";

        private static readonly object instanceLock = new object();
        private static FilesystemClient instance;

        private readonly Dictionary<string, IFilesystemRestClient> services = new Dictionary<string, IFilesystemRestClient>();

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
        internal SyncDTO GetSync(string sandbox, IProgressMonitor monitor)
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
