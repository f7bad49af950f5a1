using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A timeline of a project area. Returned, not read by the client.</summary>
    [DataContract(Name = "WorkItemTimeLineDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class WorkItemTimeLineDTO : Value
    {
    }
}
