using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A release (found in) of a project area. Returned, not read by the client.</summary>
    [DataContract(Name = "ReleaseDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ReleaseDTO : Value
    {
    }
}
