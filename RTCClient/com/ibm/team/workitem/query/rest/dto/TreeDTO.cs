using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>The attribute tree of the query editor. Returned, not read by the client.</summary>
    [DataContract(Name = "TreeDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class TreeDTO : Value
    {
    }
}
