using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A process area of the process area hierarchy the work item service gives. Returned, not read by the client.</summary>
    [DataContract(Name = "ProcessAreaDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ProcessAreaDTO : Value
    {
    }
}
