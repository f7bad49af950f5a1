using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The process areas asked for by item id (IScmRichClientRestService getProcessAreas2).</summary>
    [DataContract(Name = "ScmProcessAreaResult", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmProcessAreaResult : Value
    {
        [DataMember(Name = "processAreas")]
        public ScmProcessArea[] ProcessAreas { get; set; }
    }
}
