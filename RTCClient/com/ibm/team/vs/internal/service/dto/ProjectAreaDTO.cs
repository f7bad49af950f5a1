using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>A project area; the client also builds one from its saved connections (ItemId, Name).</summary>
    [DataContract(Name = "ProjectAreaDTO", Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class ProjectAreaDTO : ProcessAreaDTO
    {
        [DataMember(Name = "archived")]
        public bool Archived { get; set; }
    }
}
