using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>One page of work item summaries of a quick search. Returned, not read by the client.</summary>
    [DataContract(Name = "WorkItemSummaryPage", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class WorkItemSummaryPage : Value
    {
    }
}
