using com.ibm.team.filesystem.rest.client.sync;

namespace com.ibm.team.filesystem.client
{
    /// <summary>A file changed in a sandbox and not checked in, with the workspace and component it goes to.</summary>
    public class UnresolvedFileSyncInfo
    {
        public string sandboxPath;
        public string path;
        /// <summary>The versionable's item id.</summary>
        public string versionId;
        public string repositoryUrl;
        public string workspaceItemId;
        public string componentItemId;
        public bool deleted;
        /// <summary>"file" or "folder"</summary>
        public string versionableItemType;
    }

    /// <summary>The outgoing change set of a component of a workspace that a file's changes go to.</summary>
    public class OutgoingFileSyncInformation
    {
        public WorkspaceSyncDTO wkspSyncDTO;
        public ComponentSyncDTO compSyncDTO;
        public ChangeSetSyncDTO changeSetSyncDTO;
        public string changesetId;
    }

    /// <summary>An incoming change set of a component of a workspace that changes a file.</summary>
    public class IncomingFileSyncInformation
    {
        public WorkspaceSyncDTO wkspSyncDTO;
        public ComponentSyncDTO compSyncDTO;
        public ChangeSetSyncDTO changeSetSyncDTO;
        public string changesetId;
    }

    /// <summary>An incoming baseline of a component of a workspace.</summary>
    public class IncomingBaselineInformation
    {
        public WorkspaceSyncDTO wkspSyncDTO;
        public ComponentSyncDTO compSyncDTO;
        public BaselineSyncDTO baselineSyncDTO;
    }

    /// <summary>A repository workspace that a sandbox's workspace flows to.</summary>
    public class TargetWorkspace
    {
        public TargetWorkspace(string repositoryUrl, string workspaceItemId)
        {
            RepositoryUrl = repositoryUrl;
            WorkspaceItemId = workspaceItemId;
        }

        public string RepositoryUrl { get; private set; }

        public string WorkspaceItemId { get; private set; }
    }

    /// <summary>The synchronization state of a file or folder of a sandbox.</summary>
    public class SyncInfo
    {
        public bool Shared { get; set; }
        public bool Ignored { get; set; }
        /// <summary>Changed locally, not checked in.</summary>
        public bool Unresolved { get; set; }
        /// <summary>A new file, not checked in.</summary>
        public bool Addition { get; set; }
        /// <summary>In a change set not yet delivered to the flow target.</summary>
        public bool Outgoing { get; set; }
        /// <summary>In a change set of the flow target not yet accepted.</summary>
        public bool Incoming { get; set; }
        /// <summary>Left in conflict by an accept.</summary>
        public bool Conflict { get; set; }
        /// <summary>Changed locally and incoming: accepting it would conflict.</summary>
        public bool LocalConflict { get; set; }
    }
}
