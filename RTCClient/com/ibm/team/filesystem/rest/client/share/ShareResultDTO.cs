using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.share
{
    /// <summary>The answer to a share: the component the folders were shared into (a new one when it was created).</summary>
    [DataContract(Name = "ShareResultDTO", Namespace = "com.ibm.team.filesystem.rest.client.share")]
    public class ShareResultDTO : Value
    {
        [DataMember(Name = "componentItemId")]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "componentCreated")]
        public bool ComponentCreated { get; set; }
    }
}
