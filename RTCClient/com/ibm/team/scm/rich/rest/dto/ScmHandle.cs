using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>A reference to an item: its item id, and for a versionable the state.</summary>
    [DataContract(Name = "ScmHandle", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmHandle : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "stateId")]
        public string StateId { get; set; }
    }
}
