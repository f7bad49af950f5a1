using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    /// <summary>A work item linked to a change set being delivered.</summary>
    [DataContract(Name = "WorkItemSyncDTO", Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class WorkItemSyncDTO : Value
    {
        [DataMember(Name = "workItemItemId")]
        public string WorkItemItemId { get; set; }
    }
}
