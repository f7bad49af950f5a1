using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The contributors asked for by item id (IScmRichClientRestService getContributors).</summary>
    [DataContract(Name = "ScmContributorList", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmContributorList : Value
    {
        [DataMember(Name = "contributors")]
        public ScmContributor[] Contributors { get; set; }
    }
}
