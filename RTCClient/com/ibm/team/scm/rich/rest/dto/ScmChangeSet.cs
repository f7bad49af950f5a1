using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto
{
    /// <summary>A change set with the OSLC links of its work items.</summary>
    [DataContract(Name = "ScmChangeSet", Namespace = "com.ibm.team.scm.rich.rest.dto")]
    public class ScmChangeSet : Value
    {
        [DataMember(Name = "itemId")]
        public string ItemId { get; set; }

        [DataMember(Name = "oslcLinks")]
        public ScmOslcLink[] OslcLinks { get; set; }
    }
}
