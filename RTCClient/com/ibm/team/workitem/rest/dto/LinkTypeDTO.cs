using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A link type between work items and other artifacts. Returned, not read by the client.</summary>
    [DataContract(Name = "LinkTypeDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class LinkTypeDTO : Value
    {
    }
}
