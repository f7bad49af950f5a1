using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.tpt.rest.items
{
    /// <summary>A time code of a project area (time tracking). Returned, not read by the client.</summary>
    [DataContract(Name = "UIItemDTO", Namespace = "com.ibm.team.tpt.rest.items")]
    public class UIItemDTO : Value
    {
    }
}
