using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>The outcome of saving several work items at once. Returned, not read by the client.</summary>
    [DataContract(Name = "MultiOperationReportDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class MultiOperationReportDTO : Value
    {
    }
}
