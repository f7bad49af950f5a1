using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>A project or team area as the SCM rich client service gives it.</summary>
    [DataContract(Name = "ScmProcessArea", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmProcessArea : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "itemType")]
        public string ItemType { get; set; }

        [DataMember(Name = "projectAreaId")]
        public string ProjectAreaId { get; set; }
    }
}
