/*
 * Pairs an attribute id with the UIItemDTO choices allowed for it; WorkItemEditableProperties
 * holds one set per asked attribute.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>The values allowed for one attribute.</summary>
    [DataContract(Name = "UIItemSetDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class UIItemSetDTO : Value
    {
        [DataMember(Name = "attributeId")]
        public string AttributeId { get; set; }

        /// <summary>
        /// Stays null when the serialized data has no "uiItems" member.
        /// </summary>
        [DataMember(Name = "uiItems")]
        public UIItemDTO[] UiItems { get; set; }
    }
}
