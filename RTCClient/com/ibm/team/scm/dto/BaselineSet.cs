using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.dto
{
    /// <summary>A baseline set (snapshot) of a workspace or stream: one baseline for each of its components.</summary>
    [DataContract(Name = "BaselineSet", Namespace = "com.ibm.team.scm.dto")]
    public class BaselineSet : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
