using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>
    /// The state of a sandbox against its repository workspaces (IFilesystemRestClient getSync): the local
    /// changes not checked in, and per workspace and component the change sets outgoing to and incoming
    /// from the flow target, and the files in conflict.
    /// </summary>
    [DataContract(Name = "SyncDTO", Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class SyncDTO : Value
    {
        [DataMember(Name = "localChanges")]
        public LocalChangeSyncDTO[] LocalChanges { get; set; }

        [DataMember(Name = "workspaces")]
        public WorkspaceSyncDTO[] Workspaces { get; set; }
    }

    /// <summary>A file changed in the sandbox and not checked in: Kind is "added", "modified", "deleted" or "moved".</summary>
    [DataContract(Name = "LocalChangeSyncDTO", Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class LocalChangeSyncDTO : Value
    {
        [DataMember(Name = "path")]
        public string Path { get; set; }

        [DataMember(Name = "kind")]
        public string Kind { get; set; }

        [DataMember(Name = "versionableItemId")]
        public string VersionableItemId { get; set; }

        [DataMember(Name = "versionableItemType")]
        public string VersionableItemType { get; set; }

        [DataMember(Name = "workspaceItemId")]
        public string WorkspaceItemId { get; set; }

        [DataMember(Name = "componentItemId")]
        public string ComponentItemId { get; set; }
    }

    [DataContract(Name = "WorkspaceSyncDTO", Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class WorkspaceSyncDTO : Value
    {
        [DataMember(Name = "repositoryUrl")]
        public string RepositoryUrl { get; set; }

        [DataMember(Name = "workspaceItemId")]
        public string WorkspaceItemId { get; set; }

        [DataMember(Name = "flowTargetItemId")]
        public string FlowTargetItemId { get; set; }

        /// <summary>Whether the workspace was changed in the repository since the sandbox last saw it.</summary>
        [DataMember(Name = "outOfSync")]
        public bool OutOfSync { get; set; }

        [DataMember(Name = "components")]
        public ComponentSyncDTO[] Components { get; set; }
    }

    [DataContract(Name = "ComponentSyncDTO", Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ComponentSyncDTO : Value
    {
        [DataMember(Name = "componentItemId")]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "componentName")]
        public string ComponentName { get; set; }

        /// <summary>Checked in, not yet in the flow target; the last one is the current change set.</summary>
        [DataMember(Name = "outgoing")]
        public ChangeSetSyncDTO[] Outgoing { get; set; }

        /// <summary>In the flow target, not yet accepted.</summary>
        [DataMember(Name = "incoming")]
        public ChangeSetSyncDTO[] Incoming { get; set; }

        /// <summary>The paths of the files left in conflict by an accept.</summary>
        [DataMember(Name = "conflicts")]
        public string[] Conflicts { get; set; }
    }

    [DataContract(Name = "ChangeSetSyncDTO", Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class ChangeSetSyncDTO : Value
    {
        [DataMember(Name = "changeSetItemId")]
        public string ChangeSetItemId { get; set; }

        [DataMember(Name = "comment")]
        public string Comment { get; set; }

        /// <summary>The versionables the change set changes.</summary>
        [DataMember(Name = "versionableItemIds")]
        public string[] VersionableItemIds { get; set; }

        /// <summary>The work items it is associated with.</summary>
        [DataMember(Name = "workItems")]
        public WorkItemSyncDTO[] WorkItems { get; set; }
    }

    [DataContract(Name = "BaselineSyncDTO", Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class BaselineSyncDTO : Value
    {
        [DataMember(Name = "baselineItemId")]
        public string BaselineItemId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
