using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.share
{
    /// <summary>The answer to a share: whether the component the folders were shared into was created for them.</summary>
    [DataContract(Name = "ShareResultDTO", Namespace = "com.ibm.team.filesystem.rest.client.share")]
    public class ShareResultDTO : Value
    {
        [DataMember(Name = "componentCreated")]
        public bool ComponentCreated { get; set; }
    }
}
