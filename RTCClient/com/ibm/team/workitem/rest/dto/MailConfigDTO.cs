using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>The mail notification settings of a contributor. Returned, not read by the client.</summary>
    [DataContract(Name = "MailConfigDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class MailConfigDTO : Value
    {
    }
}
