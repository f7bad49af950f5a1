using System.Runtime.Serialization;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.changeset
{
    /// <summary>The answer to a check in: the change sets written, the shares whose workspace is out of sync, the dilemma that stopped it.</summary>
    [DataContract(Name = "CheckInResultDTO", Namespace = "com.ibm.team.filesystem.rest.client.changeset")]
    public class CheckInResultDTO : Value
    {
        [DataMember(Name = "changeSetsCommitted")]
        public string[] ChangeSetsCommitted { get; set; }

        [DataMember(Name = "outOfSyncShares")]
        public string[] OutOfSyncShares { get; set; }

        [DataMember(Name = "commitDilemma")]
        public CommitDilemmaDTO CommitDilemma { get; set; }
    }
}
