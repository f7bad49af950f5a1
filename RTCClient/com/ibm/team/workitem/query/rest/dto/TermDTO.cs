using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>A term of a query condition: attribute expressions and sub-terms joined by "AND" or "OR".</summary>
    [DataContract(Name = "TermDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class TermDTO : Value
    {
        [DataMember(Name = "operator")]
        public string Operator { get; set; }

        [DataMember(Name = "attributeExpressions")]
        public AttributeExpressionDTO[] AttributeExpressions { get; set; }

        [DataMember(Name = "termExpressions")]
        public TermDTO[] TermExpressions { get; set; }
    }
}
