using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace com.ibm.team.stubs
{
    // Stand-in for the local SCM daemon (part of DaemonPart): sets the comment of an outgoing change set, and repairs
    // or migrates the metadata of a sandbox; shares folders into a component of a workspace and disconnects them; keeps the
// artifacts (URLs) linked to files.
    public partial class DaemonPart
    {
        /// <summary>The copy of the metadata each save keeps, from which a damaged sandbox is repaired.</summary>
        private const string BACKUP = "sandbox.backup.json";

        /// <summary>The URLs of the artifacts linked to each file (by item id).</summary>
        private readonly Dictionary<string, List<string>> relatedArtifacts = new Dictionary<string, List<string>>();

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

        /// <summary>
        /// Makes folders at the top of the sandbox (made one if it is not yet) shares of a component of the workspace,
        /// a new component of the name when none is named; their files are then new local changes, but for the ignore
        /// patterns written in their .jazzignore.
        /// </summary>
        private object ShareFolders(Request request)
        {
            string root = Root(request);
            Sandbox sandbox = File.Exists(Path.Combine(root, METADATA, "sandbox.json")) ? Open(request) : new Sandbox { Root = root, Meta = new Metadata { version = VERSION } };
            Dictionary<string, object> workspace = Scm.FindWorkspace(request.Get("workspaceItemId"));
            string componentItemId = request.Get("componentItemId");
            bool created = string.IsNullOrEmpty(componentItemId);
            List<string> roots = request.GetAll("roots").Select(p => Path.GetFullPath(p).TrimEnd(Path.DirectorySeparatorChar)).ToList();
            if (roots.Any(r => Path.GetDirectoryName(r) != root || !Directory.Exists(r) || ShareOf(sandbox, Path.GetFileName(r)) != null))
            {
                throw new ServerError(400, "Only unshared folders at the top of the sandbox " + root + " can be shared", NOT_FOUND);
            }
            if (created)
            {
                componentItemId = ScmPart.NewId();
                Scm.components.Add(new Dictionary<string, object>
                {
                    { "itemId", componentItemId }, { "name", request.Get("componentName") }, { "ownerItemId", workspace["ownerItemId"] }, { "readScope", request.Get("readScope") ?? "public" },
                    { "readDefersTo", null }, { "dateModified", (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds }
                });
                ScmPart.WorkspaceComponents(workspace).Add(new Dictionary<string, object> { { "itemId", componentItemId }, { "changeSets", new System.Collections.ArrayList() } });
            }
            else if (Entry(workspace, componentItemId) == null)
            {
                throw new ServerError(404, "The component " + componentItemId + " is not in " + workspace["name"], NOT_FOUND);
            }
            foreach (string folder in roots)
            {
                sandbox.Meta.shares.Add(new Share
                {
                    root = Path.GetFileName(folder), repositoryUrl = request.Get("repositoryUrl"), repositoryId = request.Get("repositoryId"),
                    workspaceItemId = (string) workspace["itemId"], componentItemId = componentItemId, changeSets = ChangeSetIds(workspace, componentItemId)
                });
                List<string> patterns = request.GetAll("ignorePatterns");
                if (patterns.Count > 0)
                {
                    File.AppendAllText(Path.Combine(folder, IGNORE_FILE), string.Concat(patterns.Select(p => "{" + p + "}\n")));
                }
            }
            Save(sandbox);
            return StandInServer.Complex(StandInServer.Dto(DTO + "share:ShareResultDTO", new Dictionary<string, object> { { "componentCreated", created } }));
        }

        /// <summary>Takes the shares of the folders out of the sandbox: the files stay, no longer shared.</summary>
        private object Disconnect(Request request)
        {
            Sandbox sandbox = Open(request);
            foreach (string folder in request.GetAll("paths"))
            {
                Share share = ShareOf(sandbox, Relative(sandbox, folder));
                if (share == null || share.root != Relative(sandbox, folder))
                {
                    throw new ServerError(400, folder + " is not the root of a share", NOT_FOUND);
                }
                sandbox.Meta.shares.Remove(share);
                sandbox.Meta.items.RemoveAll(i => i.path.Split('/')[0] == share.root);
            }
            Save(sandbox);
            return StandInServer.Null();
        }

        /// <summary>Lists the artifacts linked to the shared file (add null), or links (add true) or unlinks (add false) the URL.</summary>
        private object RelatedArtifacts(Request request, bool? add)
        {
            Sandbox sandbox = Open(request);
            string relative = Relative(sandbox, request.Get("path"));
            Item item = sandbox.Meta.items.FirstOrDefault(i => i.path == relative);
            if (item == null)
            {
                throw new ServerError(404, request.Get("path") + " is not a shared file", NOT_FOUND);
            }
            List<string> urls;
            if (!relatedArtifacts.TryGetValue(item.itemId, out urls))
            {
                relatedArtifacts[item.itemId] = urls = new List<string>();
            }
            if (add == true && !urls.Contains(request.Get("url")))
            {
                urls.Add(request.Get("url"));
            }
            else if (add == false)
            {
                urls.Remove(request.Get("url"));
            }
            return add.HasValue ? StandInServer.Null()
                : StandInServer.Complex(StandInServer.Dto(DTO + "core:RelatedArtifactsDTO", new Dictionary<string, object> { { "urls", urls.ToList() } }));
        }
    }
}
