using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.stubs
{
    // Stand-in for the local SCM daemon (part of DaemonPart): sets the comment of an outgoing change set.
    public partial class DaemonPart
    {
        /// <summary>Sets the comment of a change set that is outgoing in the workspace's component (not yet in its flow target).</summary>
        private object SetChangeSetComment(Request request)
        {
            Open(request);
            Dictionary<string, object> workspace = Scm.FindWorkspace(request.Get("workspaceItemId"));
            string componentItemId = request.Get("componentItemId"), changeSetItemId = request.Get("changeSetItemId");
            Dictionary<string, object> target = FlowTarget(workspace);
            if (!ChangeSetIds(workspace, componentItemId).Contains(changeSetItemId) || (target != null && ChangeSetIds(target, componentItemId).Contains(changeSetItemId)))
            {
                throw new ServerError(409, "The change set " + changeSetItemId + " is not an outgoing change set of " + workspace["name"], NOT_FOUND);
            }
            ChangeSet(changeSetItemId)["comment"] = request.Get("comment") ?? "";
            return StandInServer.Null();
        }
    }
}
