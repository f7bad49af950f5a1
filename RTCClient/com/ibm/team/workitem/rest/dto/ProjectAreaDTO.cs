using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A project area as the work item service lists it. Returned, not read by the client.</summary>
    [DataContract(Name = "ProjectAreaDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ProjectAreaDTO : Value
    {
    }
}
