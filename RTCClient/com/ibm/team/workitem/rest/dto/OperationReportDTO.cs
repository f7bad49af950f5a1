using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>The outcome of a save or change of one work item: the severity (4 is an error), the message, and the work item as saved.</summary>
    [DataContract(Name = "OperationReportDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class OperationReportDTO : Value
    {
        [DataMember(Name = "severity")]
        public int Severity { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        [DataMember(Name = "workItem")]
        public WorkItemDTO WorkItem { get; set; }
    }
}
