using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>A repository workspace or stream as the SCM daemon describes it: its owner, and when asked its flow target and components.</summary>
    [DataContract(Name = "WorkspaceDetailsDTO", Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class WorkspaceDetailsDTO : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "stream")]
        public bool Stream { get; set; }

        [DataMember(Name = "repositoryUrl")]
        public string RepositoryUrl { get; set; }

        /// <summary>The contributor owning a workspace, or the project or team area owning a stream.</summary>
        [DataMember(Name = "owner")]
        public OwnerDTO Owner { get; set; }

        [DataMember(Name = "flowTargetItemId")]
        public string FlowTargetItemId { get; set; }

        [DataMember(Name = "componentItemIds")]
        public string[] ComponentItemIds { get; set; }
    }

    /// <summary>An item by its type name ("com.ibm.team.repository.Contributor", "com.ibm.team.process.ProjectArea", "com.ibm.team.process.TeamArea") and id.</summary>
    [DataContract(Name = "OwnerDTO", Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class OwnerDTO : Value
    {
        [DataMember(Name = "typeName")]
        public string TypeName { get; set; }

        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }
    }
}
