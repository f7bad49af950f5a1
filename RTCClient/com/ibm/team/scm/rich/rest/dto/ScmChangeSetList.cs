using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The change sets asked for by item id (IScmRichClientRestService getChangeSets).</summary>
    [DataContract(Name = "ScmChangeSetList", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSetList : Value
    {
        [DataMember(Name = "changeSets")]
        public ScmChangeSet[] ChangeSets { get; set; }
    }
}
