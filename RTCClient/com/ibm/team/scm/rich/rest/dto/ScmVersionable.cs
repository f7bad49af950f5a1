using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>A file or folder of a workspace: its path in the component ('/' separated) and its item and state.</summary>
    [DataContract(Name = "ScmVersionable", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionable : Value
    {
        [DataMember(Name = "path")]
        public string Path { get; set; }

        [DataMember(Name = "versionable")]
        public ScmHandle Versionable { get; set; }
    }
}
