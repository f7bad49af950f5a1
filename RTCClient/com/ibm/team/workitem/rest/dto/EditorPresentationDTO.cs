using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.workitem.rest.dto
{
    /// <summary>The layout of the work item editor. Returned, not read by the client.</summary>
    [DataContract(Name = "EditorPresentationDTO", Namespace = "com.ibm.team.workitem.rest.dto")]
    public class EditorPresentationDTO : Value
    {
    }
}
