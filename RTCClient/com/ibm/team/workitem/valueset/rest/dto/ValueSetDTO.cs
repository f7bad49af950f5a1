using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.valueset.rest.dto
{
    /// <summary>The values of a value set picker. Returned, not read by the client.</summary>
    [DataContract(Name = "ValueSetDTO", Namespace = "com.ibm.team.workitem.valueset.rest.dto")]
    public class ValueSetDTO : Value
    {
    }
}
