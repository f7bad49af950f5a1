using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>The queries of one scope (my, team or shared queries). Returned, not read by the client.</summary>
    [DataContract(Name = "ScopedQueriesDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class ScopedQueriesDTO : Value
    {
    }
}
