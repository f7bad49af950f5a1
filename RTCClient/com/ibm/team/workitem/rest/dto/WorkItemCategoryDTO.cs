using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A category work items are filed against. Returned, not read by the client.</summary>
    [DataContract(Name = "WorkItemCategoryDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class WorkItemCategoryDTO : Value
    {
    }
}
