using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>A contributor as the work item service lists it (contributors, team members).</summary>
    [DataContract(Name = "ContributorDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class ContributorDTO : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "userId")]
        public string UserId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
