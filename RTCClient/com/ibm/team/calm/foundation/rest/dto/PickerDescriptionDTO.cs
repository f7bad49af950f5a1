using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.calm.foundation.rest.dto
{
    /// <summary>The description of a cross-application link picker. Returned, not read by the client.</summary>
    [DataContract(Name = "PickerDescriptionDTO", Namespace = "com.ibm.team.calm.foundation.rest.dto")]
    public class PickerDescriptionDTO : Value
    {
    }
}
