/*
 * Wraps one scm.dto Component found under the JSON key "component"; its contract namespace sets it
 * apart from the other ComponentDTO.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>One component of a ComponentListDTO.</summary>
    [DataContract(Name = "ComponentDTO", Namespace = "com.ibm.team.scm.rest.dto")]
    public class ComponentDTO : Value
    {
        [DataMember(Name = "component")]
        public Component Component { get; set; }
    }
}
