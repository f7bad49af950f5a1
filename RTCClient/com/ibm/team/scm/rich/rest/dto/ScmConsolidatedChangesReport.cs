using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>The changes of a list of change sets taken together (IScmRichClientRestService postGetConsolidatedChanges); no caller reads its content yet.</summary>
    [DataContract(Name = "ScmConsolidatedChangesReport", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedChangesReport : Value
    {
    }
}
