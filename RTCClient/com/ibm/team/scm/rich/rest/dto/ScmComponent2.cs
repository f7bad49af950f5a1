using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>A component with its read access: the read scope and the item its visibility defers to.</summary>
    [DataContract(Name = "ScmComponent2", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmComponent2 : ScmComponent
    {
        [DataMember(Name = "readScope")]
        public string ReadScope { get; set; }

        [DataMember(Name = "readDefersTo")]
        public ScmHandle ReadDefersTo { get; set; }
    }
}
