using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>The histogram of a query result. Returned, not read by the client.</summary>
    [DataContract(Name = "HistogramDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class HistogramDTO : Value
    {
    }
}
