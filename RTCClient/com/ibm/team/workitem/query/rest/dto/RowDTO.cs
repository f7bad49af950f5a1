using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.query.rest.dto
{
    /// <summary>One work item of a result set: its item id, its number and the labels of its columns.</summary>
    [DataContract(Name = "RowDTO", Namespace = "com.ibm.team.workitem.query.rest.dto")]
    public class RowDTO : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "labels")]
        public string[] Labels { get; set; }
    }
}
