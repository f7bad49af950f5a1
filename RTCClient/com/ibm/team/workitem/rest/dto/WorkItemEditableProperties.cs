using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>The editable properties of a work item: the values allowed for each asked attribute.</summary>
    [DataContract(Name = "WorkItemEditableProperties", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class WorkItemEditableProperties : Value
    {
        [DataMember(Name = "allValues")]
        public UIItemSetDTO[] AllValues { get; set; }
    }
}
