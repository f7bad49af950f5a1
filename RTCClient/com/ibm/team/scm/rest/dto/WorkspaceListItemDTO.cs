/*
 * Wraps one Workspace, so each entry of a WorkspaceListDTO is read under the member name
 * "workspace" whatever the C# property is called.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>One workspace or stream of a WorkspaceListDTO.</summary>
    [DataContract(Name = "WorkspaceListItemDTO", Namespace = "com.ibm.team.scm.rest.dto")]
    public class WorkspaceListItemDTO : Value
    {
        [DataMember(Name = "workspace")]
        public Workspace Workspace { get; set; }
    }
}
