using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>An item as shown in the user interface: its identifier and its label.</summary>
    [DataContract(Name = "UIItemDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class UIItemDTO : Value
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "label")]
        public string Label { get; set; }
    }
}
