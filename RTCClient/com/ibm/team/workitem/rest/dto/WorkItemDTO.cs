using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A work item as the work item service gives it: its item and state ids and its attribute values (IWorkItemRestService.getWorkItemDTO2).</summary>
    [DataContract(Name = "WorkItemDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class WorkItemDTO : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "stateId")]
        public string StateId { get; set; }

        [DataMember(Name = "attributes")]
        public AttributeEntry[] Attributes { get; set; }
    }
}
