using System;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client
{
    public partial class FilesystemClient
    {
        /// <summary>Sets the comment of a change set that is outgoing in the workspace's component.</summary>
        public void SetChangeSetComment(string sandbox, string workspaceItemId, string componentItemId, string changeSetItemId, string comment, IProgressMonitor monitor)
        {
            ParmsChangeSetComment parms = new ParmsChangeSetComment();
            parms.sandboxPath = sandbox;
            parms.workspaceItemId = workspaceItemId;
            parms.componentItemId = componentItemId;
            parms.changeSetItemId = changeSetItemId;
            parms.comment = comment;
            Service().postChangeSetComment(parms, monitor);
        }

        /// <summary>Repairs the metadata of the sandbox (rebuilt when damaged, migrated when older).</summary>
        public void RepairSandbox(string sandbox, IProgressMonitor monitor)
        {
            ParmsSandbox parms = new ParmsSandbox();
            parms.sandboxPath = sandbox;
            Service().postRepair(parms, monitor);
        }
    }
}

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [Serializable]
    public class ParmsChangeSetComment : IParameterWrapper
    {
        public string sandboxPath;
        public string workspaceItemId;
        public string componentItemId;
        public string changeSetItemId;
        public string comment;
    }
}
