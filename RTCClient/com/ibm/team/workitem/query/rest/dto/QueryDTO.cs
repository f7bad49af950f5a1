using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>A stored query: its item id, its name, and when asked its condition and the number of work items it matches.</summary>
    [DataContract(Name = "QueryDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class QueryDTO : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "expression")]
        public TermDTO Expression { get; set; }

        [DataMember(Name = "count")]
        public int? Count { get; set; }
    }
}
