using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>The artifacts (their URLs) linked to a shared file.</summary>
    [DataContract(Name = "RelatedArtifactsDTO", Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class RelatedArtifactsDTO : Value
    {
        [DataMember(Name = "urls")]
        public string[] Urls { get; set; }
    }
}
