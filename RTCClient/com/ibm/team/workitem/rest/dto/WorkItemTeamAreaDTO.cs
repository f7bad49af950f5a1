using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A team area work items can be filed against. Returned, not read by the client.</summary>
    [DataContract(Name = "WorkItemTeamAreaDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class WorkItemTeamAreaDTO : Value
    {
    }
}
