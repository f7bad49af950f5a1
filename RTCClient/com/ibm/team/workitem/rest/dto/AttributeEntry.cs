using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>One attribute of a work item: its identifier and its value (a string, or a UIItemDTO for enumerations, states and items).</summary>
    [DataContract(Name = "AttributeEntry", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class AttributeEntry : Value
    {
        [DataMember(Name = "key")]
        public string Key { get; set; }

        [DataMember(Name = "value")]
        public object Value { get; set; }
    }
}
