using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// What the Pending Changes view shows, read from the sandbox cache: no sandbox set; the repository of the
    /// current sandbox's pending changes that is to be logged in; or its components, each with its outgoing
    /// change sets and its files changed and not checked in (none: nothing is pending).
    /// </summary>
    public class PendingChangesModel
    {
        private PendingChangesModel(string sandbox)
        {
            Sandbox = sandbox;
            Components = new TreeItems();
        }

        /// <summary>The current sandbox, or null.</summary>
        public string Sandbox { get; private set; }

        /// <summary>A repository of the pending changes that is not logged in, or null.</summary>
        public string RepositoryToLogOnTo { get; private set; }

        /// <summary>The components with pending changes; their items stand for ComponentWrapper, ChangeSetWrapper and FileItemWrapper.</summary>
        public TreeItems Components { get; private set; }

        public static PendingChangesModel FromCache()
        {
            PendingChangesModel model = new PendingChangesModel(SyncCache.Instance.GetCopyFileArea());
            if (model.Sandbox == null)
            {
                return model;
            }
            SandboxInformatonCache cache = SandboxInformatonCache.DefaultInstance;
            foreach (WorkspaceSyncDTO workspace in cache.WorkspacesCache)
            {
                foreach (ComponentSyncDTO componentSync in workspace.Components)
                {
                    List<ChangesetInfo> changeSets;
                    cache.ChangesetInformationCache.TryGetValue(new ChangeSetKey(componentSync.ComponentItemId, workspace.WorkspaceItemId), out changeSets);
                    List<UnresolvedFileSyncInfo> files = cache.UnresolvedFilesCache
                        .Where(f => f.componentItemId == componentSync.ComponentItemId && f.workspaceItemId == workspace.WorkspaceItemId).ToList();
                    if (changeSets == null && files.Count == 0)
                    {
                        continue;
                    }
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspace.RepositoryUrl);
                    if (repository == null || repository.State != TeamRepositoryState.LOGGED_IN)
                    {
                        model.RepositoryToLogOnTo = workspace.RepositoryUrl;
                    }
                    TreeItem component = new TreeItem(componentSync.ComponentName, null, null,
                        new ComponentWrapper(workspace.RepositoryUrl, workspace.WorkspaceItemId, componentSync.ComponentItemId, componentSync.ComponentName));
                    foreach (ChangesetInfo changeSet in changeSets ?? new List<ChangesetInfo>())
                    {
                        component.Add(new TreeItem(string.IsNullOrEmpty(changeSet.ChangesetComment) ? FileSystemUILibraryCommonResources.NoComment : changeSet.ChangesetComment,
                            null, component, new ChangeSetWrapper(workspace.RepositoryUrl, componentSync.ComponentItemId, changeSet.ChangeSetId)));
                    }
                    foreach (UnresolvedFileSyncInfo file in files)
                    {
                        component.Add(new TreeItem(file.path.Substring(file.sandboxPath.Length).TrimStart(Path.DirectorySeparatorChar), null, component,
                            new FileItemWrapper(file.repositoryUrl, file.sandboxPath, file.path, file.workspaceItemId, file.componentItemId, file.versionId, null)));
                    }
                    model.Components.Add(component);
                }
            }
            return model;
        }
    }
}
