using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>A change set: its item id and its comment.</summary>
    [DataContract(Name = "ChangeSetDTO", Namespace = "com.ibm.team.scm.rest.dto")]
    public class ChangeSetDTO : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "comment")]
        public string Comment { get; set; }
    }
}
