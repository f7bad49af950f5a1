using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>A condition on one attribute: the attribute, the operator, the values and the variables.</summary>
    [DataContract(Name = "AttributeExpressionDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class AttributeExpressionDTO : Value
    {
        [DataMember(Name = "attribute")]
        public AttributeDTO Attribute { get; set; }

        [DataMember(Name = "operator")]
        public UIItemDTO Operator { get; set; }

        [DataMember(Name = "values")]
        public UIItemDTO[] Values { get; set; }

        [DataMember(Name = "variables")]
        public VariableDTO[] Variables { get; set; }
    }
}
