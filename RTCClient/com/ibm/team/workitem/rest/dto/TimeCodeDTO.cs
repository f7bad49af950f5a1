using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A time code for time tracking. Returned, not read by the client.</summary>
    [DataContract(Name = "TimeCodeDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class TimeCodeDTO : Value
    {
    }
}
