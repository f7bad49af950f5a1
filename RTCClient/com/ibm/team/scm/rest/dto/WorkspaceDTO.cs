using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.dto;

namespace com.ibm.team.scm.rest.dto
{
    /// <summary>A workspace or stream with the components it holds (IScmRestService getWorkspace, postWorkspace, postPutWorkspace).</summary>
    [DataContract(Name = "WorkspaceDTO", Namespace = "com.ibm.team.scm.rest.dto")]
    public class WorkspaceDTO : Value
    {
        [DataMember(Name = "workspace")]
        public Workspace Workspace { get; set; }

        [DataMember(Name = "components")]
        public Component[] Components { get; set; }
    }
}
