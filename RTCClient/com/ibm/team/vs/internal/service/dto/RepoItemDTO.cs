using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>An item of the repository as the IVSClientService hands it out: its UUID.</summary>
    [DataContract(Name = "RepoItemDTO", Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class RepoItemDTO : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }
    }
}
