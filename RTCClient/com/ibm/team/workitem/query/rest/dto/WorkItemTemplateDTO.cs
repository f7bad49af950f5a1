using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>A work item template. Returned, not read by the client.</summary>
    [DataContract(Name = "WorkItemTemplateDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class WorkItemTemplateDTO : Value
    {
    }
}
