// STAND-IN (see StandInServer.cs): the local SCM daemon (IFilesystemRestClient), which keeps the sandboxes.
// It works on the real files of the sandbox folder against the workspaces, streams and change sets that
// ScmPart serves (one model): a sandbox is a folder holding .jazz5/sandbox.json, which records its shares
// (root folder <-> workspace + component) and the base version of each loaded file. Local changes are
// found by comparing the files with their base; check in writes change sets into the workspace.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace com.ibm.team.stubs
{
    public partial class DaemonPart : IServerPart
    {
        private const string SERVICE = "com.ibm.team.filesystem.client.rest.IFilesystemRestClient";
        private const string DTO = "com.ibm.team.filesystem.rest.client.";
        private const string METADATA = ".jazz5";
        private const string IGNORE_FILE = ".jazzignore";
        private const string FILE_ITEM = "com.ibm.team.filesystem.FileItem/";
        private const string NOT_FOUND = "com.ibm.team.repository.common.ItemNotFoundException";
        private const int VERSION = 1;

        private StandInServer server;
        private readonly Dictionary<string, string> repositories = new Dictionary<string, string>();
        private bool autoCheckin;

        public void Register(StandInServer server)
        {
            this.server = server;
            Service("ResourceProperties", r => StandInServer.Complex(ResourceProperties(Open(r), r.Get("path"))));
            Service("RepositoryUrl", r => repositories.ContainsKey(r.Get("repositoryId")) ? StandInServer.Primitive(repositories[r.Get("repositoryId")]) : StandInServer.Null());
            Service("Load", Load);
            Service("Sync", r => StandInServer.Complex(Sync(Open(r))));
            Service("Checkin", Checkin);
            Service("Undo", Undo);
            Service("Lock", LockFiles);
            Service("Ignore", Ignore);
            Service("Move", Move);
            Service("WorkspaceDetails", WorkspaceDetails);
            Service("Accept", Accept);
            Service("Deliver", Deliver);
            Service("Resolve", Resolve);
            Service("Discard", Discard);
            Service("ChangeSetComment", SetChangeSetComment);
            Service("Repair", Repair);
            Service("Share", ShareFolders);
            Service("Disconnect", Disconnect);
            Service("RelatedArtifacts", r => RelatedArtifacts(r, null));
            Service("AddRelatedArtifact", r => RelatedArtifacts(r, true));
            Service("RemoveRelatedArtifact", r => RelatedArtifacts(r, false));
            Service("Versionable", GetVersionable);
            Service("Content", GetContent);
            Service("LinkWorkItems", LinkWorkItems);
            Service("Reverse", Reverse);
            Service("Unload", Unload);
            Service("CheckinPolicy", r =>
            {
                if (r.Method != "POST")
                {
                    return StandInServer.Primitive(autoCheckin);
                }
                autoCheckin = ScmPart.Flag(r, "autoCheckin", false);
                return StandInServer.Null();
            });
        }

        private ScmPart Scm
        {
            get { return server.Part<ScmPart>(); }
        }

        /// <summary>A daemon route: no user session (the daemon is local), the SCM model seen alone.</summary>
        private void Service(string method, Func<Request, object> handler)
        {
            server.Service(SERVICE, method, r =>
            {
                lock (Scm)
                {
                    return handler(r);
                }
            });
        }

        // ---- the sandbox metadata ----

        public class Metadata
        {
            public int version;
            public List<Share> shares = new List<Share>();
            public List<Item> items = new List<Item>();
            /// <summary>The ids given to new files (relative path -> item id) until they are checked in.</summary>
            public Dictionary<string, string> added = new Dictionary<string, string>();
        }

        /// <summary>A root folder loaded from a component of a workspace, and the workspace's change sets of it the sandbox has seen.</summary>
        public class Share
        {
            public string root, repositoryUrl, repositoryId, workspaceItemId, componentItemId;
            public List<string> changeSets = new List<string>();
        }

        /// <summary>A loaded file: where it is now (path), its base version (basePath, content, stateId) and an incoming version it conflicts with.</summary>
        public class Item
        {
            public string itemId, componentItemId, path, basePath, content, stateId, conflictContent, conflictStateId;
        }

        private class Sandbox
        {
            public string Root;
            public Metadata Meta;
        }

        private class Change
        {
            public string Path, Kind;
            public Item Item;
            public string ItemId;
            public Share Share;
        }

        private Sandbox Open(Request request)
        {
            string root = Root(request);
            string file = Path.Combine(root, METADATA, "sandbox.json");
            if (!File.Exists(file))
            {
                throw new ServerError(404, "Not a sandbox: " + root, NOT_FOUND);
            }
            Metadata meta;
            try
            {
                meta = server.Json.Deserialize<Metadata>(File.ReadAllText(file));
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
            {
                throw new ServerError(500, "The metadata of the sandbox " + root + " is corrupt: " + e.Message, "com.ibm.team.filesystem.client.internal.CorruptedSandboxException");
            }
            if (meta.version != VERSION)
            {
                throw new ServerError(500, "The metadata of the sandbox " + root + " must be migrated", "com.ibm.team.filesystem.client.internal.SandboxMigrationException");
            }
            foreach (Share share in meta.shares)
            {
                repositories[share.repositoryId] = share.repositoryUrl;
            }
            return new Sandbox { Root = root, Meta = meta };
        }

        private static string Root(Request request)
        {
            return Path.GetFullPath(request.Get("sandboxPath") ?? "").TrimEnd(Path.DirectorySeparatorChar);
        }

        private void Save(Sandbox sandbox)
        {
            Directory.CreateDirectory(Path.Combine(sandbox.Root, METADATA));
            File.WriteAllText(Path.Combine(sandbox.Root, METADATA, "sandbox.json"), server.Json.Serialize(sandbox.Meta));
            File.WriteAllText(Path.Combine(sandbox.Root, METADATA, BACKUP), server.Json.Serialize(sandbox.Meta));
        }

        private static string Relative(Sandbox sandbox, string path)
        {
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            if (full == sandbox.Root)
            {
                return "";
            }
            if (!full.StartsWith(sandbox.Root + Path.DirectorySeparatorChar))
            {
                throw new ServerError(400, path + " is not in the sandbox " + sandbox.Root, NOT_FOUND);
            }
            return full.Substring(sandbox.Root.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
        }

        private static string Full(Sandbox sandbox, string relative)
        {
            return Path.Combine(sandbox.Root, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        private static bool IsAtOrBelow(string relative, string folder)
        {
            return relative == folder || relative.StartsWith(folder + "/");
        }

        private static Share ShareOf(Sandbox sandbox, string relative)
        {
            return sandbox.Meta.shares.FirstOrDefault(s => IsAtOrBelow(relative, s.root));
        }

        // ---- the model: a component's files in a workspace, replayed from its change sets ----

        private class Version
        {
            public string ItemId, Path, Content, StateId;
        }

        private Dictionary<string, object> Entry(Dictionary<string, object> workspace, string componentItemId)
        {
            return ScmPart.WorkspaceComponents(workspace).Cast<Dictionary<string, object>>().FirstOrDefault(c => Equals(c["itemId"], componentItemId));
        }

        private List<string> ChangeSetIds(Dictionary<string, object> workspace, string componentItemId)
        {
            Dictionary<string, object> entry = workspace == null ? null : Entry(workspace, componentItemId);
            return entry == null ? new List<string>() : ((IEnumerable) entry["changeSets"]).Cast<string>().ToList();
        }

        private Dictionary<string, object> ChangeSet(string itemId)
        {
            return Scm.changeSets.First(cs => Equals(cs["itemId"], itemId));
        }

        private static IEnumerable<Dictionary<string, object>> Changes(Dictionary<string, object> changeSet)
        {
            return changeSet.ContainsKey("changes") ? ((IEnumerable) changeSet["changes"]).Cast<Dictionary<string, object>>() : Enumerable.Empty<Dictionary<string, object>>();
        }

        private Dictionary<string, Version> Files(Dictionary<string, object> workspace, string componentItemId)
        {
            return Files(ChangeSetIds(workspace, componentItemId));
        }

        /// <summary>The files as the change sets, applied in turn, leave them.</summary>
        private Dictionary<string, Version> Files(IEnumerable<string> changeSetIds)
        {
            Dictionary<string, Version> files = new Dictionary<string, Version>();
            foreach (string changeSetId in changeSetIds)
            {
                foreach (Dictionary<string, object> change in Changes(ChangeSet(changeSetId)))
                {
                    string itemId = (string) change["itemId"];
                    if (change["content"] == null)
                    {
                        files.Remove(itemId);
                    }
                    else
                    {
                        files[itemId] = new Version { ItemId = itemId, Path = (string) change["path"], Content = (string) change["content"], StateId = changeSetId };
                    }
                }
            }
            return files;
        }

        private Dictionary<string, object> FlowTarget(Dictionary<string, object> workspace)
        {
            object target;
            return workspace.TryGetValue("flowTargetItemId", out target) && target != null ? Scm.FindWorkspace((string) target) : null;
        }

        // ---- load, local changes ----

        /// <summary>Writes the files of the workspace's components into the folder and records a share per root folder.</summary>
        private object Load(Request request)
        {
            string root = Root(request);
            Sandbox sandbox = File.Exists(Path.Combine(root, METADATA, "sandbox.json")) ? Open(request) : new Sandbox { Root = root, Meta = new Metadata { version = VERSION } };
            Dictionary<string, object> workspace = Scm.FindWorkspace(request.Get("workspaceItemId"));
            foreach (string componentItemId in request.GetAll("componentItemIds"))
            {
                if (Entry(workspace, componentItemId) == null)
                {
                    throw new ServerError(404, "The component " + componentItemId + " is not in " + workspace["name"], NOT_FOUND);
                }
                if (sandbox.Meta.shares.Any(s => s.componentItemId == componentItemId))
                {
                    throw new ServerError(409, "The component " + componentItemId + " is already loaded in " + root, "com.ibm.team.scm.common.StaleDataException");
                }
                foreach (Version version in Files(workspace, componentItemId).Values)
                {
                    Write(sandbox, version.Path, version.Content);
                    sandbox.Meta.items.Add(new Item { itemId = version.ItemId, componentItemId = componentItemId, path = version.Path, basePath = version.Path, content = version.Content, stateId = version.StateId });
                    string shareRoot = version.Path.Split('/')[0];
                    if (ShareOf(sandbox, shareRoot) == null)
                    {
                        sandbox.Meta.shares.Add(new Share
                        {
                            root = shareRoot, repositoryUrl = request.Get("repositoryUrl"), repositoryId = request.Get("repositoryId"),
                            workspaceItemId = (string) workspace["itemId"], componentItemId = componentItemId,
                            changeSets = ChangeSetIds(workspace, componentItemId)
                        });
                    }
                }
            }
            Save(sandbox);
            return StandInServer.Null();
        }

        private static void Write(Sandbox sandbox, string relative, string content)
        {
            string full = Full(sandbox, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, content);
        }

        /// <summary>The files that differ from their base: modified, moved, deleted, or new (not ignored) in a share.</summary>
        private List<Change> LocalChanges(Sandbox sandbox)
        {
            List<Change> changes = new List<Change>();
            foreach (Item item in sandbox.Meta.items)
            {
                string full = Full(sandbox, item.path);
                string kind = !File.Exists(full) ? "deleted" : item.path != item.basePath ? "moved" : File.ReadAllText(full) != item.content ? "modified" : null;
                if (kind != null)
                {
                    changes.Add(new Change { Path = item.path, Kind = kind, Item = item, ItemId = item.itemId, Share = ShareOf(sandbox, item.basePath) });
                }
            }
            bool named = false;
            foreach (Share share in sandbox.Meta.shares.Where(s => Directory.Exists(Full(sandbox, s.root))))
            {
                foreach (string file in Directory.GetFiles(Full(sandbox, share.root), "*", SearchOption.AllDirectories))
                {
                    string relative = Relative(sandbox, file);
                    if (sandbox.Meta.items.Any(i => i.path == relative) || IsIgnored(sandbox, relative))
                    {
                        continue;
                    }
                    if (!sandbox.Meta.added.ContainsKey(relative))
                    {
                        sandbox.Meta.added[relative] = ScmPart.NewId();
                        named = true;
                    }
                    changes.Add(new Change { Path = relative, Kind = "added", ItemId = sandbox.Meta.added[relative], Share = share });
                }
            }
            if (named)
            {
                Save(sandbox);
            }
            return changes;
        }

        /// <summary>The local changes named by path (a file or a folder holding them) or by versionable id.</summary>
        private List<Change> Selected(Sandbox sandbox, Request request)
        {
            List<string> paths = request.GetAll("paths").Select(p => Relative(sandbox, p)).ToList();
            List<string> ids = request.GetAll("versionableItemIds");
            return LocalChanges(sandbox).Where(c => ids.Contains(c.ItemId) || paths.Any(p => IsAtOrBelow(c.Path, p) || (c.Item != null && IsAtOrBelow(c.Item.basePath, p)))).ToList();
        }

        private static List<string> IgnorePatterns(string ignoreFile)
        {
            return File.Exists(ignoreFile) ? Regex.Matches(File.ReadAllText(ignoreFile), @"\{([^}]*)\}").Cast<Match>().Select(m => m.Groups[1].Value).ToList() : new List<string>();
        }

        /// <summary>Whether a pattern of the .jazzignore of the file's folder matches its name ('*' and '?' wildcards).</summary>
        private static bool IsIgnored(Sandbox sandbox, string relative)
        {
            string name = relative.Split('/').Last();
            // This stub reads only the .jazzignore in the file's own folder and treats every
            // braced pattern in it the same way. In Jazz, patterns under core.ignore.recursive
            // also apply to files in the folders below, which this stub does not do.
            return IgnorePatterns(Path.Combine(Path.GetDirectoryName(Full(sandbox, relative)), IGNORE_FILE))
                .Any(p => Regex.IsMatch(name, "^" + Regex.Escape(p).Replace(@"\*", ".*").Replace(@"\?", ".") + "$"));
        }

        private Dictionary<string, object> ResourceProperties(Sandbox sandbox, string path)
        {
            string relative = Relative(sandbox, path);
            Share share = ShareOf(sandbox, relative);
            bool ignored = IsIgnored(sandbox, relative);
            Dictionary<string, object> properties = new Dictionary<string, object> { { "shared", false }, { "ignored", ignored }, { "dirty", false } };
            if (share == null)
            {
                return StandInServer.Dto(DTO + "resource:ResourcePropertiesDTO", properties);
            }
            Item item = sandbox.Meta.items.FirstOrDefault(i => i.path == relative);
            Dictionary<string, object> workspace = Scm.FindWorkspace(share.workspaceItemId);
            if (Directory.Exists(Full(sandbox, relative)))
            {
                properties["itemId"] = share.componentItemId + ":" + relative;
                properties["versionableItemType"] = "folder";
                properties["shared"] = true;
                properties["dirty"] = LocalChanges(sandbox).Any(c => IsAtOrBelow(c.Path, relative));
            }
            else if (item != null)
            {
                properties["itemId"] = item.itemId;
                properties["versionableItemType"] = "file";
                properties["shared"] = true;
                properties["dirty"] = LocalChanges(sandbox).Any(c => c.Item == item);
                properties["remotePath"] = "/" + item.basePath;
                string owner = LockOwner(workspace, item.itemId);
                if (owner != null)
                {
                    properties["lockedBy"] = server.Part<RepositoryPart>().Contributors.First(c => Equals(c["itemId"], owner))["name"];
                    properties["lockedByUser"] = Equals(owner, workspace["ownerItemId"]);
                }
            }
            else
            {
                string added;
                properties["itemId"] = sandbox.Meta.added.TryGetValue(relative, out added) ? added : null;
                properties["versionableItemType"] = "file";
                properties["dirty"] = !ignored;
            }
            properties["share"] = StandInServer.Dto(DTO + "resource:ShareDTO", new Dictionary<string, object>
            {
                { "repositoryId", share.repositoryId }, { "componentItemId", share.componentItemId },
                { "componentName", Scm.FindComponent(share.componentItemId)["name"] }, { "contextItemId", share.workspaceItemId },
                { "isWorkspaceContext", true }, { "rootVersionableItemId", share.componentItemId + ":" + share.root },
                { "isLoadedWithAnotherName", false }, { "path", "/" + share.root }, { "sandboxPath", sandbox.Root }
            });
            return StandInServer.Dto(DTO + "resource:ResourcePropertiesDTO", properties);
        }

        // ---- sync: local changes, outgoing and incoming change sets ----

        private Dictionary<string, object> Sync(Sandbox sandbox)
        {
            List<Change> local = LocalChanges(sandbox);
            return StandInServer.Dto(DTO + "sync:SyncDTO", new Dictionary<string, object>
            {
                { "localChanges", local.Select(c => StandInServer.Dto(DTO + "sync:LocalChangeSyncDTO", new Dictionary<string, object>
                    {
                        { "path", c.Path }, { "kind", c.Kind }, { "versionableItemId", c.ItemId }, { "versionableItemType", "file" },
                        { "workspaceItemId", c.Share.workspaceItemId }, { "componentItemId", c.Share.componentItemId }
                    })).ToList() },
                { "workspaces", sandbox.Meta.shares.GroupBy(s => s.workspaceItemId).Select(g => WorkspaceSync(sandbox, g.First(), g.Select(s => s.componentItemId).Distinct())).ToList() }
            });
        }

        private Dictionary<string, object> WorkspaceSync(Sandbox sandbox, Share share, IEnumerable<string> componentItemIds)
        {
            Dictionary<string, object> workspace = Scm.FindWorkspace(share.workspaceItemId);
            Dictionary<string, object> target = FlowTarget(workspace);
            return StandInServer.Dto(DTO + "sync:WorkspaceSyncDTO", new Dictionary<string, object>
            {
                { "repositoryUrl", share.repositoryUrl }, { "workspaceItemId", workspace["itemId"] },
                { "flowTargetItemId", target == null ? null : target["itemId"] },
                { "outOfSync", sandbox.Meta.shares.Where(s => s.workspaceItemId == share.workspaceItemId).Any(s => !InSync(sandbox, s)) },
                { "components", componentItemIds.Select(componentItemId =>
                    {
                        List<string> mine = ChangeSetIds(workspace, componentItemId);
                        List<string> theirs = ChangeSetIds(target, componentItemId);
                        return StandInServer.Dto(DTO + "sync:ComponentSyncDTO", new Dictionary<string, object>
                        {
                            { "componentItemId", componentItemId }, { "componentName", Scm.FindComponent(componentItemId)["name"] },
                            { "outgoing", target == null ? new List<Dictionary<string, object>>() : ChangeSetSyncs(mine.Except(theirs)) },
                            { "incoming", ChangeSetSyncs(theirs.Except(mine)) },
                            { "conflicts", sandbox.Meta.items.Where(i => i.componentItemId == componentItemId && i.conflictStateId != null).Select(i => i.path).ToList() }
                        });
                    }).ToList() }
            });
        }

        private List<Dictionary<string, object>> ChangeSetSyncs(IEnumerable<string> changeSetIds)
        {
            return changeSetIds.Select(ChangeSet).Select(cs => StandInServer.Dto(DTO + "sync:ChangeSetSyncDTO", new Dictionary<string, object>
            {
                { "changeSetItemId", cs["itemId"] }, { "comment", cs["comment"] },
                { "versionableItemIds", ((IEnumerable) cs["versionables"]).Cast<string>().Select(v => v.Substring(v.IndexOf('/') + 1)).ToList() },
                { "workItems", WorkItems(cs).Cast<string>().Select(w => StandInServer.Dto(DTO + "sync:WorkItemSyncDTO", new Dictionary<string, object> { { "workItemItemId", w } })).ToList() }
            })).ToList();
        }

        /// <summary>Whether the workspace's change sets of the share's component are those the sandbox has seen.</summary>
        private bool InSync(Sandbox sandbox, Share share)
        {
            return share.changeSets.SequenceEqual(ChangeSetIds(Scm.FindWorkspace(share.workspaceItemId), share.componentItemId));
        }

        private void Seen(Sandbox sandbox, Dictionary<string, object> workspace, string componentItemId)
        {
            foreach (Share share in sandbox.Meta.shares.Where(s => s.workspaceItemId == (string) workspace["itemId"] && s.componentItemId == componentItemId))
            {
                share.changeSets = ChangeSetIds(workspace, componentItemId);
            }
        }

        // ---- check in, undo ----

        /// <summary>
        /// Checks the selected local changes in: into the change set named (an outgoing one of the workspace) or into a
        /// new one per component; their versions become the base. Content that is not UTF-8 is a dilemma unless passed over.
        /// </summary>
        private object Checkin(Request request)
        {
            Sandbox sandbox = Open(request);
            List<Change> changes = Selected(sandbox, request);
            bool ignoreDilemma = ScmPart.Flag(request, "ignoreDilemma", false);
            List<Change> malformed = changes.Where(c => c.Kind != "deleted" && !IsUtf8(Full(sandbox, c.Path))).ToList();
            if (malformed.Count > 0 && !ignoreDilemma)
            {
                return StandInServer.Complex(StandInServer.Dto(DTO + "changeset:CheckInResultDTO", new Dictionary<string, object>
                {
                    { "changeSetsCommitted", new List<string>() },
                    { "commitDilemma", StandInServer.Dto(DTO + "dilemma:CommitDilemmaDTO", new Dictionary<string, object>
                        {
                            { "encodingFailures", malformed.Select(c => StandInServer.Dto(DTO + "dilemma:EncodingErrorDTO", new Dictionary<string, object>
                                { { "encoding", "UTF-8" }, { "unknownEncoding", false }, { "malformedContent", true } })).ToList() }
                        }) }
                }));
            }
            List<string> committed = new List<string>();
            List<IGrouping<Share, Change>> groups = changes.GroupBy(c => sandbox.Meta.shares.First(s => s.componentItemId == c.Share.componentItemId)).ToList();
            List<string> outOfSync = groups.Where(g => !InSync(sandbox, g.Key)).Select(g => g.Key.root).ToList();
            if (outOfSync.Count > 0)
            {
                return StandInServer.Complex(StandInServer.Dto(DTO + "changeset:CheckInResultDTO", new Dictionary<string, object> { { "outOfSyncShares", outOfSync } }));
            }
            foreach (IGrouping<Share, Change> group in groups)
            {
                Dictionary<string, object> workspace = Scm.FindWorkspace(group.Key.workspaceItemId);
                Dictionary<string, object> changeSet = OutgoingChangeSet(workspace, group.Key.componentItemId, request.Get("changeSetItemId"), request.Get("comment"));
                foreach (Change change in group)
                {
                    string content = change.Kind == "deleted" ? null : File.ReadAllText(Full(sandbox, change.Path));
                    ((ArrayList) changeSet["changes"]).Add(new Dictionary<string, object> { { "itemId", change.ItemId }, { "path", change.Path }, { "content", content } });
                    if (!((ArrayList) changeSet["versionables"]).Contains(FILE_ITEM + change.ItemId))
                    {
                        ((ArrayList) changeSet["versionables"]).Add(FILE_ITEM + change.ItemId);
                    }
                    Item item = change.Item ?? new Item { itemId = change.ItemId, componentItemId = group.Key.componentItemId, path = change.Path };
                    item.basePath = change.Path;
                    item.content = content;
                    item.stateId = (string) changeSet["itemId"];
                    if (change.Item == null)
                    {
                        sandbox.Meta.items.Add(item);
                        sandbox.Meta.added.Remove(change.Path);
                    }
                    else if (content == null)
                    {
                        sandbox.Meta.items.Remove(item);
                    }
                }
                committed.Add((string) changeSet["itemId"]);
                Seen(sandbox, workspace, group.Key.componentItemId);
            }
            Save(sandbox);
            return StandInServer.Complex(StandInServer.Dto(DTO + "changeset:CheckInResultDTO", new Dictionary<string, object> { { "changeSetsCommitted", committed.Distinct().ToList() } }));
        }

        private static bool IsUtf8(string file)
        {
            try
            {
                new UTF8Encoding(false, true).GetString(File.ReadAllBytes(file));
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>The change set named, which must be outgoing in the workspace's component, or a new one added to it.</summary>
        private Dictionary<string, object> OutgoingChangeSet(Dictionary<string, object> workspace, string componentItemId, string changeSetItemId, string comment)
        {
            List<string> held = ChangeSetIds(workspace, componentItemId);
            if (!string.IsNullOrEmpty(changeSetItemId))
            {
                Dictionary<string, object> target = FlowTarget(workspace);
                if (!held.Contains(changeSetItemId) || (target != null && ChangeSetIds(target, componentItemId).Contains(changeSetItemId)))
                {
                    throw new ServerError(409, "The change set " + changeSetItemId + " is not an outgoing change set of " + workspace["name"], NOT_FOUND);
                }
                Dictionary<string, object> existing = ChangeSet(changeSetItemId);
                if (!existing.ContainsKey("changes"))
                {
                    existing["changes"] = new ArrayList();
                }
                return existing;
            }
            Dictionary<string, object> changeSet = new Dictionary<string, object>
            {
                { "itemId", ScmPart.NewId() }, { "componentItemId", componentItemId }, { "comment", comment ?? "" },
                { "versionables", new ArrayList() }, { "changes", new ArrayList() }
            };
            Scm.changeSets.Add(changeSet);
            ((ArrayList) Entry(workspace, componentItemId)["changeSets"]).Add(changeSet["itemId"]);
            return changeSet;
        }

        /// <summary>Puts the base version of the selected changes back (a new file is removed).</summary>
        private object Undo(Request request)
        {
            Sandbox sandbox = Open(request);
            foreach (Change change in Selected(sandbox, request))
            {
                File.Delete(Full(sandbox, change.Path));
                if (change.Item == null)
                {
                    sandbox.Meta.added.Remove(change.Path);
                    continue;
                }
                change.Item.path = change.Item.basePath;
                Write(sandbox, change.Item.basePath, change.Item.content);
            }
            Save(sandbox);
            return StandInServer.Null();
        }

        // ---- lock, ignore, move ----

        private string LockOwner(Dictionary<string, object> workspace, string itemId)
        {
            Dictionary<string, object> stream = FlowTarget(workspace);
            object owner = null;
            return stream != null && stream.ContainsKey("locks") && ((Dictionary<string, object>) stream["locks"]).TryGetValue(itemId, out owner) ? (string) owner : null;
        }

        /// <summary>Locks (or unlocks) the files in the flow target of their workspace, for the workspace's owner.</summary>
        private object LockFiles(Request request)
        {
            Sandbox sandbox = Open(request);
            bool lockFiles = ScmPart.Flag(request, "lockResources", false);
            foreach (string path in request.GetAll("paths"))
            {
                string relative = Relative(sandbox, path);
                Item item = sandbox.Meta.items.FirstOrDefault(i => i.path == relative);
                Share share = ShareOf(sandbox, relative);
                if (item == null || share == null)
                {
                    throw new ServerError(404, path + " is not shared", NOT_FOUND);
                }
                Dictionary<string, object> workspace = Scm.FindWorkspace(share.workspaceItemId);
                Dictionary<string, object> stream = FlowTarget(workspace);
                if (stream == null)
                {
                    throw new ServerError(409, workspace["name"] + " has no flow target to lock " + path + " in", NOT_FOUND);
                }
                string owner = LockOwner(workspace, item.itemId);
                if (owner != null && !Equals(owner, workspace["ownerItemId"]))
                {
                    throw new ServerError(409, path + " is locked by someone else", "com.ibm.team.scm.common.StaleDataException");
                }
                if (!stream.ContainsKey("locks"))
                {
                    stream["locks"] = new Dictionary<string, object>();
                }
                Dictionary<string, object> locks = (Dictionary<string, object>) stream["locks"];
                if (lockFiles)
                {
                    locks[item.itemId] = workspace["ownerItemId"];
                }
                else
                {
                    locks.Remove(item.itemId);
                }
            }
            return StandInServer.Null();
        }

        /// <summary>Adds the files' names to the .jazzignore of their folder, or takes them out of it.</summary>
        private object Ignore(Request request)
        {
            Sandbox sandbox = Open(request);
            bool ignore = ScmPart.Flag(request, "ignore", false);
            foreach (string path in request.GetAll("paths"))
            {
                string ignoreFile = Path.Combine(Path.GetDirectoryName(Full(sandbox, Relative(sandbox, path))), IGNORE_FILE);
                List<string> patterns = IgnorePatterns(ignoreFile);
                string name = Path.GetFileName(path);
                patterns.Remove(name);
                if (ignore)
                {
                    patterns.Add(name);
                }
                File.WriteAllText(ignoreFile, "core.ignore = " + string.Join(" ", patterns.Select(p => "{" + p + "}")) + "\n");
            }
            return StandInServer.Null();
        }

        /// <summary>Moves or renames a file or folder; its loaded files keep their base, so the move is a local change until checked in.</summary>
        private object Move(Request request)
        {
            Sandbox sandbox = Open(request);
            string source = Relative(sandbox, request.Get("sourcePath"));
            string target = Relative(sandbox, request.Get("targetPath"));
            if (ShareOf(sandbox, target) == null)
            {
                throw new ServerError(400, request.Get("targetPath") + " is not in a share", NOT_FOUND);
            }
            string from = Full(sandbox, source);
            string to = Full(sandbox, target);
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            if (Directory.Exists(from))
            {
                Directory.Move(from, to);
            }
            else
            {
                File.Move(from, to);
            }
            foreach (Item item in sandbox.Meta.items.Where(i => IsAtOrBelow(i.path, source)))
            {
                item.path = target + item.path.Substring(source.Length);
            }
            foreach (string added in sandbox.Meta.added.Keys.Where(p => IsAtOrBelow(p, source)).ToList())
            {
                sandbox.Meta.added[target + added.Substring(source.Length)] = sandbox.Meta.added[added];
                sandbox.Meta.added.Remove(added);
            }
            Save(sandbox);
            return StandInServer.Null();
        }

        // ---- accept, deliver, conflicts, remote content ----

        /// <summary>The share of the workspace's component, and the change sets named (all when none is).</summary>
        private Share ShareOf(Sandbox sandbox, Request request)
        {
            Share share = sandbox.Meta.shares.FirstOrDefault(s => s.workspaceItemId == request.Get("workspaceItemId") && s.componentItemId == request.Get("componentItemId"));
            if (share == null)
            {
                throw new ServerError(404, "The sandbox holds no share of " + request.Get("componentItemId") + " in " + request.Get("workspaceItemId"), NOT_FOUND);
            }
            return share;
        }

        /// <summary>Associates work items with a change set of the share's workspace, or (remove) takes them away.</summary>
        private object LinkWorkItems(Request request)
        {
            Share share = ShareOf(Open(request), request);
            string changeSetId = request.Get("changeSetItemId");
            if (!ChangeSetIds(Scm.FindWorkspace(share.workspaceItemId), share.componentItemId).Contains(changeSetId))
            {
                throw new ServerError(404, "The workspace holds no change set " + changeSetId, NOT_FOUND);
            }
            ArrayList workItems = WorkItems(ChangeSet(changeSetId));
            foreach (string workItem in request.GetAll("workItemItemIds"))
            {
                workItems.Remove(workItem);
                if (!ScmPart.Flag(request, "remove", false))
                {
                    workItems.Add(workItem);
                }
            }
            return StandInServer.Null();
        }

        /// <summary>The item ids of the work items associated with the change set.</summary>
        private static ArrayList WorkItems(Dictionary<string, object> changeSet)
        {
            if (!changeSet.ContainsKey("workItems"))
            {
                changeSet["workItems"] = new ArrayList();
            }
            return (ArrayList) changeSet["workItems"];
        }

        private static IEnumerable<string> Named(IEnumerable<string> changeSetIds, Request request)
        {
            List<string> named = request.GetAll("changeSetItemIds");
            return changeSetIds.Where(id => named.Count == 0 || named.Contains(id)).ToList();
        }

        /// <summary>
        /// Accepts change sets of the flow target into the workspace, writing their files into the sandbox; a file changed
        /// locally (or in an outgoing change set) keeps its content and is left in conflict with the incoming version.
        /// </summary>
        private object Accept(Request request)
        {
            Sandbox sandbox = Open(request);
            Share share = ShareOf(sandbox, request);
            Dictionary<string, object> workspace = Scm.FindWorkspace(share.workspaceItemId);
            List<string> mine = ChangeSetIds(workspace, share.componentItemId);
            List<string> theirs = ChangeSetIds(FlowTarget(workspace), share.componentItemId);
            List<Change> local = LocalChanges(sandbox);
            foreach (string changeSetId in Named(theirs.Except(mine), request))
            {
                foreach (Dictionary<string, object> change in Changes(ChangeSet(changeSetId)))
                {
                    string itemId = (string) change["itemId"];
                    string content = (string) change["content"];
                    Item item = sandbox.Meta.items.FirstOrDefault(i => i.itemId == itemId);
                    if (item != null && (local.Any(c => c.Item == item) || !theirs.Contains(item.stateId)))
                    {
                        item.conflictContent = content;
                        item.conflictStateId = changeSetId;
                        continue;
                    }
                    if (item != null)
                    {
                        File.Delete(Full(sandbox, item.path));
                        sandbox.Meta.items.Remove(item);
                    }
                    if (content != null)
                    {
                        Write(sandbox, (string) change["path"], content);
                        sandbox.Meta.items.Add(new Item
                        {
                            itemId = itemId, componentItemId = share.componentItemId, path = (string) change["path"], basePath = (string) change["path"],
                            content = content, stateId = changeSetId
                        });
                    }
                }
                ((ArrayList) Entry(workspace, share.componentItemId)["changeSets"]).Add(changeSetId);
            }
            Seen(sandbox, workspace, share.componentItemId);
            Save(sandbox);
            return StandInServer.Null();
        }

        /// <summary>
        /// Delivers outgoing change sets to the flow target, noted in ScmPart's deliveries (the news of FeedPart); a workspace
        /// that has not accepted all incoming ones may not.
        /// </summary>
        private object Deliver(Request request)
        {
            Sandbox sandbox = Open(request);
            Share share = ShareOf(sandbox, request);
            Dictionary<string, object> workspace = Scm.FindWorkspace(share.workspaceItemId);
            Dictionary<string, object> target = FlowTarget(workspace);
            if (target == null)
            {
                throw new ServerError(409, workspace["name"] + " has no flow target", NOT_FOUND);
            }
            List<string> mine = ChangeSetIds(workspace, share.componentItemId);
            List<string> theirs = ChangeSetIds(target, share.componentItemId);
            if (theirs.Except(mine).Any())
            {
                throw new ServerError(409, "Accept the incoming change sets of " + target["name"] + " before delivering", "com.ibm.team.scm.common.GapException");
            }
            if (Entry(target, share.componentItemId) == null)
            {
                ScmPart.WorkspaceComponents(target).Add(new Dictionary<string, object> { { "itemId", share.componentItemId }, { "changeSets", new ArrayList() } });
            }
            List<string> delivered = Named(mine.Except(theirs), request).ToList();
            ((ArrayList) Entry(target, share.componentItemId)["changeSets"]).AddRange(delivered);
            foreach (string changeSet in delivered)
            {
                Scm.Deliveries.Add(new Dictionary<string, object>
                {
                    { "streamItemId", target["itemId"] }, { "workspaceItemId", workspace["itemId"] }, { "changeSetItemId", changeSet },
                    { "date", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) }
                });
            }
            return StandInServer.Null();
        }

        /// <summary>
        /// Resolves conflicts: with "proposed" the incoming content is written, with "mine" or "merged" the file stays as it is,
        /// "auto" resolves only a file made the same as the incoming one; the incoming version becomes the base.
        /// </summary>
        private object Resolve(Request request)
        {
            Sandbox sandbox = Open(request);
            foreach (string path in request.GetAll("paths"))
            {
                string relative = Relative(sandbox, path);
                Item item = sandbox.Meta.items.FirstOrDefault(i => i.path == relative && i.conflictStateId != null);
                if (item == null)
                {
                    throw new ServerError(404, path + " is not in conflict", NOT_FOUND);
                }
                if (request.Get("resolution") == "proposed")
                {
                    Write(sandbox, item.path, item.conflictContent);
                }
                else if (request.Get("resolution") == "auto" && File.ReadAllText(Full(sandbox, item.path)) != item.conflictContent)
                {
                    throw new ServerError(409, path + " differs from the incoming version: resolve it with mine, proposed or as merged", NOT_FOUND);
                }
                item.content = item.conflictContent;
                item.stateId = item.conflictStateId;
                item.conflictContent = item.conflictStateId = null;
            }
            Save(sandbox);
            return StandInServer.Null();
        }

        /// <summary>
        /// Discards outgoing change sets from the workspace (all when none is named): the sandbox's files go back to the
        /// workspace's versions without them. Files changed locally must be checked in or undone first.
        /// </summary>
        private object Discard(Request request)
        {
            Sandbox sandbox = Open(request);
            Share share = ShareOf(sandbox, request);
            Dictionary<string, object> workspace = Scm.FindWorkspace(share.workspaceItemId);
            List<string> discarded = Named(ChangeSetIds(workspace, share.componentItemId).Except(ChangeSetIds(FlowTarget(workspace), share.componentItemId)), request).ToList();
            List<string> touched = discarded.SelectMany(id => Changes(ChangeSet(id))).Select(c => (string) c["itemId"]).ToList();
            if (LocalChanges(sandbox).Any(c => touched.Contains(c.ItemId)))
            {
                throw new ServerError(409, "Files of the change sets are changed locally: check them in or undo them first", "com.ibm.team.scm.common.StaleDataException");
            }
            ArrayList held = (ArrayList) Entry(workspace, share.componentItemId)["changeSets"];
            discarded.ForEach(held.Remove);
            Restore(sandbox, share, workspace, touched);
            return StandInServer.Null();
        }

        /// <summary>Reverses a change set of the workspace: a new outgoing change set puts its files back as they were before it.</summary>
        private object Reverse(Request request)
        {
            Sandbox sandbox = Open(request);
            Share share = ShareOf(sandbox, request);
            Dictionary<string, object> workspace = Scm.FindWorkspace(share.workspaceItemId);
            List<string> held = ChangeSetIds(workspace, share.componentItemId);
            string reversed = request.GetAll("changeSetItemIds").FirstOrDefault(held.Contains);
            if (reversed == null)
            {
                throw new ServerError(404, "The workspace holds none of the change sets named", NOT_FOUND);
            }
            List<string> touched = Changes(ChangeSet(reversed)).Select(c => (string) c["itemId"]).Distinct().ToList();
            if (held.Skip(held.IndexOf(reversed) + 1).SelectMany(id => Changes(ChangeSet(id))).Any(c => touched.Contains((string) c["itemId"]))
                || LocalChanges(sandbox).Any(c => touched.Contains(c.ItemId)))
            {
                throw new ServerError(409, "Files of the change set were changed since: reverse the later changes first", "com.ibm.team.scm.common.StaleDataException");
            }
            Dictionary<string, Version> before = Files(held.Take(held.IndexOf(reversed)));
            Dictionary<string, object> reverse = OutgoingChangeSet(workspace, share.componentItemId, null, "Reverse of: " + ChangeSet(reversed)["comment"]);
            foreach (Dictionary<string, object> change in Changes(ChangeSet(reversed)).GroupBy(c => c["itemId"]).Select(g => g.Last()))
            {
                Version version;
                before.TryGetValue((string) change["itemId"], out version);
                ((ArrayList) reverse["changes"]).Add(new Dictionary<string, object>
                    { { "itemId", change["itemId"] }, { "path", version == null ? change["path"] : version.Path }, { "content", version == null ? null : version.Content } });
                ((ArrayList) reverse["versionables"]).Add(FILE_ITEM + change["itemId"]);
            }
            Restore(sandbox, share, workspace, touched);
            return StandInServer.Null();
        }

        /// <summary>Takes the shares of a workspace's components (all when none is named) out of the sandbox; with delete, their files go too.</summary>
        private object Unload(Request request)
        {
            Sandbox sandbox = Open(request);
            List<string> named = request.GetAll("componentItemIds");
            List<Share> unloaded = sandbox.Meta.shares.Where(s => s.workspaceItemId == request.Get("workspaceItemId") && (named.Count == 0 || named.Contains(s.componentItemId))).ToList();
            if (unloaded.Count == 0)
            {
                throw new ServerError(404, "The sandbox holds nothing of the workspace " + request.Get("workspaceItemId"), NOT_FOUND);
            }
            foreach (Share share in unloaded)
            {
                sandbox.Meta.shares.Remove(share);
                sandbox.Meta.items.RemoveAll(i => i.componentItemId == share.componentItemId);
                if (ScmPart.Flag(request, "delete", false))
                {
                    Directory.Delete(Full(sandbox, share.root), true);
                }
            }
            Save(sandbox);
            return StandInServer.Null();
        }

        /// <summary>Writes the workspace's versions of the files (item ids) into the sandbox, a file it no longer has is removed.</summary>
        private void Restore(Sandbox sandbox, Share share, Dictionary<string, object> workspace, List<string> touched)
        {
            Dictionary<string, Version> files = Files(workspace, share.componentItemId);
            foreach (string itemId in touched.Distinct())
            {
                Item item = sandbox.Meta.items.FirstOrDefault(i => i.itemId == itemId);
                if (item != null)
                {
                    File.Delete(Full(sandbox, item.path));
                    sandbox.Meta.items.Remove(item);
                }
                Version version;
                if (files.TryGetValue(itemId, out version))
                {
                    Write(sandbox, version.Path, version.Content);
                    sandbox.Meta.items.Add(new Item
                    {
                        itemId = itemId, componentItemId = share.componentItemId, path = version.Path, basePath = version.Path, content = version.Content, stateId = version.StateId
                    });
                }
            }
            Seen(sandbox, workspace, share.componentItemId);
            Save(sandbox);
        }

        /// <summary>The file at a path of a component in a workspace (or stream): its path, item id and state.</summary>
        private object GetVersionable(Request request)
        {
            string path = (request.Get("path") ?? "").Trim('/');
            Version version = Files(Scm.FindWorkspace(request.Get("workspaceItemId")), request.Get("componentItemId")).Values.FirstOrDefault(v => v.Path == path);
            return version == null ? StandInServer.Null() : StandInServer.Complex(StandInServer.Dto("com.ibm.team.scm.rich.rest.dto:ScmVersionable", new Dictionary<string, object>
            {
                { "path", "/" + version.Path },
                { "versionable", StandInServer.Dto("com.ibm.team.scm.rich.rest.dto:ScmHandle", new Dictionary<string, object> { { "itemId", version.ItemId }, { "stateId", version.StateId } }) }
            }));
        }

        /// <summary>The content of a state of a file: what the change set of the state wrote.</summary>
        private object GetContent(Request request)
        {
            Dictionary<string, object> change = Scm.changeSets.Where(cs => Equals(cs["itemId"], request.Get("stateId"))).SelectMany(Changes)
                .LastOrDefault(c => Equals(c["itemId"], request.Get("itemId")));
            if (change == null || change["content"] == null)
            {
                throw new ServerError(404, "No content for the state " + request.Get("stateId") + " of " + request.Get("itemId"), NOT_FOUND);
            }
            return StandInServer.Primitive(change["content"]);
        }

        // ---- workspaces ----

        private object WorkspaceDetails(Request request)
        {
            Dictionary<string, object> workspace = Scm.FindWorkspace(request.Get("workspaceItemId"));
            bool stream = (bool) workspace["stream"];
            Dictionary<string, object> target = FlowTarget(workspace);
            return StandInServer.Complex(StandInServer.Dto(DTO + "core:WorkspaceDetailsDTO", new Dictionary<string, object>
            {
                { "itemId", workspace["itemId"] }, { "name", workspace["name"] }, { "stream", stream }, { "repositoryUrl", request.Get("repositoryUrl") },
                { "owner", StandInServer.Dto(DTO + "core:OwnerDTO", new Dictionary<string, object>
                    {
                        { "typeName", !stream ? "com.ibm.team.repository.Contributor" : Equals(workspace["ownerItemId"], workspace["projectAreaItemId"]) ? "com.ibm.team.process.ProjectArea" : "com.ibm.team.process.TeamArea" },
                        { "itemId", workspace["ownerItemId"] }
                    }) },
                { "flowTargetItemId", ScmPart.Flag(request, "includeFlowTarget", false) && target != null ? target["itemId"] : null },
                { "componentItemIds", ScmPart.Flag(request, "includeComponents", false) ? ScmPart.WorkspaceComponents(workspace).Cast<Dictionary<string, object>>().Select(c => c["itemId"]).ToList() : null }
            }));
        }
    }
}
