using System.Runtime.Serialization;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>A team area (IVSClientService.getTeamAreaByUUID).</summary>
    [DataContract(Name = "TeamAreaDTO", Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class TeamAreaDTO : ProcessAreaDTO
    {
    }
}
