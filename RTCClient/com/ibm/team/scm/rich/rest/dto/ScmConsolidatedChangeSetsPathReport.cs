using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The paths of the parents the change sets touch (IScmRichClientRestService postGetConsolidatedParentPaths); no caller reads its content yet.</summary>
    [DataContract(Name = "ScmConsolidatedChangeSetsPathReport", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedChangeSetsPathReport : Value
    {
    }
}
