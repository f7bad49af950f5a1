using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>
    /// A process area (project or team area): its name, the team areas under it (ProjectHierarchy,
    /// ProcessAreasForUser) and its members.
    /// </summary>
    [DataContract(Name = "ProcessAreaDTO", Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class ProcessAreaDTO : RepoItemDTO
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "children")]
        public ProcessAreaDTO[] Children { get; set; }

        [DataMember(Name = "members")]
        public ContributorDTO[] Members { get; set; }
    }
}
