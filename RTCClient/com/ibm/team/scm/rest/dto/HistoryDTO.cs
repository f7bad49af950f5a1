using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>The change sets that changed a file, or a component, in a workspace; the newest first (IScmRestService getHistory).</summary>
    [DataContract(Name = "HistoryDTO", Namespace = "com.ibm.team.scm.rest.dto")]
    public class HistoryDTO : Value
    {
        [DataMember(Name = "changeSets")]
        public ChangeSetDTO[] ChangeSets { get; set; }
    }
}
