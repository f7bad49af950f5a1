using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>Wiki markup rendered as HTML. Returned, not read by the client.</summary>
    [DataContract(Name = "WikiDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class WikiDTO : Value
    {
    }
}
