using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The states of a file within a change set (IScmRichClientRestService getChangeSetHistory); no caller reads its content yet.</summary>
    [DataContract(Name = "ScmIntermediateHistory", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmIntermediateHistory : Value
    {
    }
}
