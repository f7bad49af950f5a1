using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>A user as IVSClientService.getContributors finds it, with the process areas it is a member of.</summary>
    [DataContract(Name = "ContributorDTO", Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class ContributorDTO : RepoItemDTO
    {
        [DataMember(Name = "userId")]
        public string UserId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "emailAddress")]
        public string EmailAddress { get; set; }

        [DataMember(Name = "archived")]
        public bool Archived { get; set; }

        [DataMember(Name = "processAreas")]
        public ProcessAreaDTO[] ProcessAreas { get; set; }
    }
}
