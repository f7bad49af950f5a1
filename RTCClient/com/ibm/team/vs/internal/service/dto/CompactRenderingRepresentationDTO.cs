using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.vs.@internal.service.dto
{
    /// <summary>The compact rendering of a linked item (IVSClientService.getCompactRenderingRepresentations).</summary>
    [DataContract(Name = "CompactRenderingRepresentationDTO", Namespace = "com.ibm.team.vs.internal.service.dto")]
    public class CompactRenderingRepresentationDTO : Value
    {
    }
}
