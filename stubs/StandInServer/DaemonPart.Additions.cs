using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace com.ibm.team.stubs
{
    // Stand-in for the local SCM daemon (part of DaemonPart): sets the comment of an outgoing change set, and repairs
    // or migrates the metadata of a sandbox.
    public partial class DaemonPart
    {
        /// <summary>The copy of the metadata each save keeps, from which a damaged sandbox is repaired.</summary>
        private const string BACKUP = "sandbox.backup.json";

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

        /// <summary>
        /// Brings the sandbox's metadata to the current version; metadata that cannot be read is rebuilt from the copy
        /// of the last save.
        /// </summary>
        private object Repair(Request request)
        {
            string root = Root(request);
            string folder = Path.Combine(root, METADATA);
            Metadata meta;
            try
            {
                meta = server.Json.Deserialize<Metadata>(File.ReadAllText(Path.Combine(folder, "sandbox.json")));
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
            {
                if (!File.Exists(Path.Combine(folder, BACKUP)))
                {
                    throw new ServerError(500, "The metadata of the sandbox " + root + " cannot be repaired", "com.ibm.team.filesystem.client.internal.CorruptedSandboxException");
                }
                meta = server.Json.Deserialize<Metadata>(File.ReadAllText(Path.Combine(folder, BACKUP)));
            }
            meta.version = VERSION;
            Save(new Sandbox { Root = root, Meta = meta });
            return StandInServer.Null();
        }
    }
}
