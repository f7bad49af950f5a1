using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>An access context (restricted access) of a work item. Returned, not read by the client.</summary>
    [DataContract(Name = "AccessContextDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class AccessContextDTO : Value
    {
    }
}
