using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>
    /// What the SCM daemon knows of a file or folder of a sandbox (IFilesystemRestClient getResourceProperties):
    /// its versionable, whether it is shared, ignored or changed locally (Dirty), its path in the repository,
    /// the lock on it in the flow target and the share that holds it.
    /// </summary>
    [DataContract(Name = "ResourcePropertiesDTO", Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class ResourcePropertiesDTO : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        /// <summary>"file" or "folder"</summary>
        [DataMember(Name = "versionableItemType")]
        public string VersionableItemType { get; set; }

        [DataMember(Name = "shared")]
        public bool Shared { get; set; }

        [DataMember(Name = "ignored")]
        public bool Ignored { get; set; }

        [DataMember(Name = "dirty")]
        public bool Dirty { get; set; }

        /// <summary>The path in the component, '/' separated, from the share root folder ("/src/main.c").</summary>
        [DataMember(Name = "remotePath")]
        public string RemotePath { get; set; }

        /// <summary>The name of the contributor holding a lock on the file in the flow target, or null.</summary>
        [DataMember(Name = "lockedBy")]
        public string LockedBy { get; set; }

        /// <summary>Whether the lock is held by the owner of the sandbox's workspace.</summary>
        [DataMember(Name = "lockedByUser")]
        public bool LockedByUser { get; set; }

        [DataMember(Name = "share")]
        public ShareDTO Share { get; set; }
    }

    /// <summary>A share: a root folder of a sandbox loaded from a component of a repository workspace.</summary>
    [DataContract(Name = "ShareDTO", Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class ShareDTO : Value
    {
        [DataMember(Name = "repositoryId")]
        public string RepositoryId { get; set; }

        [DataMember(Name = "componentItemId")]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "componentName")]
        public string ComponentName { get; set; }

        /// <summary>The workspace (or stream) the share was loaded from.</summary>
        [DataMember(Name = "contextItemId")]
        public string ContextItemId { get; set; }

        [DataMember(Name = "isWorkspaceContext")]
        public bool IsWorkspaceContext { get; set; }

        [DataMember(Name = "rootVersionableItemId")]
        public string RootVersionableItemId { get; set; }

        [DataMember(Name = "isLoadedWithAnotherName")]
        public bool IsLoadedWithAnotherName { get; set; }

        /// <summary>The share root's path in the sandbox, '/' separated ("/src").</summary>
        [DataMember(Name = "path")]
        public string Path { get; set; }

        [DataMember(Name = "sandboxPath")]
        public string SandboxPath { get; set; }
    }
}
