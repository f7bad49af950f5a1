using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>The workspaces and streams a search found (IScmRestService getWorkspaces, getWorkspacesByName).</summary>
    [DataContract(Name = "WorkspaceListDTO", Namespace = "com.ibm.team.scm.rest.dto")]
    public class WorkspaceListDTO : Value
    {
        [DataMember(Name = "items")]
        public WorkspaceListItemDTO[] Items { get; set; }
    }
}
