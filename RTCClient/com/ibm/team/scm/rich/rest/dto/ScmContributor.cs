using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>A contributor as the SCM rich client service gives it.</summary>
    [DataContract(Name = "ScmContributor", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmContributor : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
