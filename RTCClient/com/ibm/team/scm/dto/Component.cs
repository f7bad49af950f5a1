/*
 * A component DTO whose item id and name are read from the JSON keys "itemId" and "name".
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.dto
{
    /// <summary>A component as a workspace holds it.</summary>
    [DataContract(Name = "Component", Namespace = "com.ibm.team.scm.dto")]
    public class Component : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
