using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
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
            foreach (IGrouping<ChangeSetKey, UnresolvedFileSyncInfo> files in cache.UnresolvedFilesCache.GroupBy(f => new ChangeSetKey(f.componentItemId, f.workspaceItemId)))
            {
                UnresolvedFileSyncInfo first = files.First();
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(first.repositoryUrl);
                if (repository == null || repository.State != TeamRepositoryState.LOGGED_IN)
                {
                    model.RepositoryToLogOnTo = first.repositoryUrl;
                }
                TreeItem component = new TreeItem(first.componentName, null, null,
                    new ComponentWrapper(first.repositoryUrl, first.workspaceItemId, first.componentItemId, first.componentName));
                List<ChangesetInfo> changeSets;
                if (cache.ChangesetInformationCache.TryGetValue(files.Key, out changeSets))
                {
                    foreach (ChangesetInfo changeSet in changeSets)
                    {
                        component.Add(new TreeItem(string.IsNullOrEmpty(changeSet.ChangesetComment) ? FileSystemUILibraryCommonResources.NoComment : changeSet.ChangesetComment,
                            null, component, new ChangeSetWrapper(first.repositoryUrl, first.componentItemId, changeSet.ChangeSetId)));
                    }
                }
                foreach (UnresolvedFileSyncInfo file in files)
                {
                    component.Add(new TreeItem(file.path.Substring(file.sandboxPath.Length).TrimStart(Path.DirectorySeparatorChar), null, component,
                        new FileItemWrapper(file.repositoryUrl, file.sandboxPath, file.path, file.workspaceItemId, file.componentItemId, file.versionId, null)));
                }
                model.Components.Add(component);
            }
            return model;
        }
    }
}
