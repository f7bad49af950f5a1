using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>An iteration of a development line or team area (IVSClientService.getIterations/getTeamAreaIterations).</summary>
    [DataContract(Name = "IterationDTO", Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class IterationDTO : RepoItemDTO
    {
    }
}
