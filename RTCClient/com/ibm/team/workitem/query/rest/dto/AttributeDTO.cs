using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>A work item attribute (query column, condition attribute).</summary>
    [DataContract(Name = "AttributeDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class AttributeDTO : Value
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }
    }
}
