using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>The operators and value presentation of one attribute in the query editor. Returned, not read by the client.</summary>
    [DataContract(Name = "PresentationDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class PresentationDTO : Value
    {
    }
}
