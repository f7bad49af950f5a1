/*
 * A repository user as the server sends it, mapped by the DataContract serializer onto the member
 * names given in DataMember, which must match the server's field names.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.repository
{
    /// <summary>A user of the repository (IContributorRestService).</summary>
    [DataContract(Name = "Contributor", Namespace = "com.ibm.team.repository")]
    public class Contributor : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "userId")]
        public string UserId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "emailAddress")]
        public string EmailAddress { get; set; }

        [DataMember(Name = "archived")]
        public bool Archived { get; set; }
    }
}
