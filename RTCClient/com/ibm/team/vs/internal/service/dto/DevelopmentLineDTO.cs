using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>A development line of a project area (IVSClientService.getProjectDevelopmentLines).</summary>
    [DataContract(Name = "DevelopmentLineDTO", Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class DevelopmentLineDTO : RepoItemDTO
    {
    }
}
