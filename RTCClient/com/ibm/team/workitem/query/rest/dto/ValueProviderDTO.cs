using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>The configuration of a dynamic attribute value provider. Returned, not read by the client.</summary>
    [DataContract(Name = "ValueProviderDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class ValueProviderDTO : Value
    {
    }
}
