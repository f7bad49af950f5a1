using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.dto
{
    /// <summary>A repository workspace or a stream: its item id, the state id a change must name, and its name.</summary>
    [DataContract(Name = "Workspace", Namespace = "com.ibm.team.scm.dto")]
    public class Workspace : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "stateId")]
        public string StateId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
