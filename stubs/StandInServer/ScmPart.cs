// STAND-IN (see StandInServer.cs): the SCM services of the team server (IScmRestService and
// IScmRichClientRestService): workspaces, streams, components, change sets and baseline sets, from
// data/scm.json, changed by the posts that create and change workspaces and streams.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace com.ibm.team.stubs
{
    public class ScmPart : IServerPart
    {
        private const string SCM_SERVICE = "com.ibm.team.scm.common.internal.rest.IScmRestService";
        private const string RICH_SERVICE = "com.ibm.team.scm.common.rest.IScmRichClientRestService";
        private const string REST_DTO = "com.ibm.team.scm.rest.dto:";
        private const string ITEM_DTO = "com.ibm.team.scm.dto:";
        private const string RICH_DTO = "com.ibm.team.scm.rich.rest.dto:";
        private const string NOT_FOUND = "com.ibm.team.repository.common.ItemNotFoundException";
        private const int DEFAULT_PAGE = 100;

        private StandInServer server;
        internal List<Dictionary<string, object>> components;
        internal List<Dictionary<string, object>> changeSets;
        internal List<Dictionary<string, object>> workspaces;
        private List<Dictionary<string, object>> baselineSets;

        /// <summary>The deliveries of change sets into streams (streamItemId, workspaceItemId, changeSetItemId, date): the news of FeedPart.</summary>
        public List<Dictionary<string, object>> Deliveries { get; private set; }

        public void Register(StandInServer server)
        {
            this.server = server;
            Dictionary<string, object> data = server.LoadData("scm");
            components = StandInServer.List(data, "components");
            changeSets = StandInServer.List(data, "changeSets");
            workspaces = StandInServer.List(data, "workspaces");
            baselineSets = StandInServer.List(data, "baselineSets");
            Deliveries = StandInServer.List(data, "deliveries");

            server.Service(SCM_SERVICE, "Workspaces", server.Locked(this, GetWorkspaces));
            server.Service(SCM_SERVICE, "WorkspacesByName", server.Locked(this, GetWorkspacesByName));
            server.Service(SCM_SERVICE, "Workspace", server.Locked(this, r => r.Method == "POST" ? PostWorkspace(r) : GetWorkspace(r)));
            server.Service(SCM_SERVICE, "PutWorkspace", server.Locked(this, PutWorkspace));
            server.Service(SCM_SERVICE, "Components", server.Locked(this, GetComponents));
            server.Service(SCM_SERVICE, "BaselineSets", server.Locked(this, GetBaselineSets));
            server.Service(SCM_SERVICE, "History", server.Locked(this, GetHistory));
            server.Service(RICH_SERVICE, "SearchComponents2", server.Locked(this, SearchComponents));
            server.Service(RICH_SERVICE, "Components2", server.Locked(this, GetComponentsById));
            server.Service(RICH_SERVICE, "Contributors", server.Locked(this, GetContributors));
        }

        /// <summary>Workspaces and streams of an owner and/or a project area; no filter gives all.</summary>
        private object GetWorkspaces(Request request)
        {
            string owner = request.Get("ownerItemId");
            string projectArea = request.Get("projectAreaItemId");
            return WorkspaceList(workspaces.Where(w => (owner == null || Equals(w["ownerItemId"], owner))
                && (projectArea == null || Equals(w["projectAreaItemId"], projectArea))));
        }

        /// <summary>
        /// Workspaces and/or streams whose name (or, with matchOwners, whose owner's name) matches the
        /// filter, where '%' stands for any text; a page of them from startIndex.
        /// </summary>
        private object GetWorkspacesByName(Request request)
        {
            Regex filter = new Regex("^" + string.Join(".*", (request.Get("nameFilter") ?? "%").Split('%').Select(Regex.Escape)) + "$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            bool streams = Flag(request, "matchStreams", true);
            bool plain = Flag(request, "matchWorkspaces", true);
            bool owners = Flag(request, "matchOwners", false);
            int start = Number(request, "startIndex", 0);
            int count = Number(request, "count", 0);
            return WorkspaceList(workspaces
                .Where(w => (bool) w["stream"] ? streams : plain)
                .Where(w => filter.IsMatch((string) w["name"]) || (owners && filter.IsMatch(OwnerName(w))))
                .Skip(start)
                .Take(count > 0 ? count : DEFAULT_PAGE));
        }

        private object GetWorkspace(Request request)
        {
            return StandInServer.Complex(WorkspaceDto(FindWorkspace(request.Get("workspaceItemId"))));
        }

        /// <summary>
        /// Creates a workspace owned by the user, or a stream owned by the process area named; a seed
        /// workspace gives the new one its components and change sets.
        /// </summary>
        private object PostWorkspace(Request request)
        {
            string name = request.Get("name");
            bool stream = Flag(request, "isStream", false);
            string processArea = request.Get("processAreaId");
            if (string.IsNullOrEmpty(name) || (stream && string.IsNullOrEmpty(processArea)))
            {
                throw new ServerError(400, stream ? "A stream needs a name and an owning process area" : "A workspace needs a name",
                    "com.ibm.team.repository.common.TeamRepositoryException");
            }
            string seed = request.Get("seedUuid");
            Dictionary<string, object> workspace = new Dictionary<string, object>
            {
                { "itemId", NewId() }, { "stateId", NewId() }, { "name", name }, { "description", request.Get("description") ?? "" },
                { "stream", stream },
                { "ownerItemId", stream ? processArea : CurrentContributor(request) },
                { "projectAreaItemId", stream && !(request.Get("processAreaType") ?? "").EndsWith("TeamArea") ? processArea : null },
                { "components", string.IsNullOrEmpty(seed) ? new ArrayList() : Copy(WorkspaceComponents(FindWorkspace(seed))) }
            };
            workspaces.Add(workspace);
            return StandInServer.Complex(WorkspaceDto(workspace));
        }

        /// <summary>
        /// Changes a workspace or stream at the state the client last saw: its name and description, and the
        /// components added (an existing one, seeded from a workspace or baseline, or a new one by name) or removed.
        /// </summary>
        private object PutWorkspace(Request request)
        {
            Dictionary<string, object> workspace = FindWorkspace(request.Get("itemId"));
            if (!Equals(workspace["stateId"], request.Get("stateId")))
            {
                throw new ServerError(409, "The workspace " + workspace["name"] + " was changed by someone else",
                    "com.ibm.team.repository.common.StaleDataException");
            }
            if (!(bool) workspace["stream"] && !Equals(workspace["ownerItemId"], CurrentContributor(request)))
            {
                throw new ServerError(403, "Only the owner may change the workspace " + workspace["name"],
                    "com.ibm.team.repository.common.PermissionDeniedException");
            }
            ArrayList held = WorkspaceComponents(workspace);
            foreach (string spec in request.GetAll("components"))
            {
                Dictionary<string, object> command = server.Json.Deserialize<Dictionary<string, object>>(spec);
                string componentId = command.ContainsKey("componentItemId") ? (string) command["componentItemId"] : null;
                Dictionary<string, object> entry = held.Cast<Dictionary<string, object>>().FirstOrDefault(c => Equals(c["itemId"], componentId));
                if (Equals(command["cmd"], "removeComponent"))
                {
                    if (entry == null)
                    {
                        throw new ServerError(404, "The component " + componentId + " is not in " + workspace["name"], NOT_FOUND);
                    }
                    held.Remove(entry);
                }
                else if (entry == null)
                {
                    componentId = componentId == null ? NewComponent((string) command["name"], request) : (string) FindComponent(componentId)["itemId"];
                    held.Add(new Dictionary<string, object> { { "itemId", componentId }, { "changeSets", SeedChangeSets(command, componentId) } });
                }
            }
            if (request.Get("name") != null)
            {
                workspace["name"] = request.Get("name");
            }
            if (request.Get("description") != null)
            {
                workspace["description"] = request.Get("description");
            }
            workspace["stateId"] = NewId();
            return StandInServer.Complex(WorkspaceDto(workspace));
        }

        /// <summary>The components of a workspace or stream, or else those owned by the item named; no owner gives all.</summary>
        private object GetComponents(Request request)
        {
            string owner = request.Get("ownerItemId");
            Dictionary<string, object> workspace = workspaces.FirstOrDefault(w => Equals(w["itemId"], owner));
            IEnumerable<Dictionary<string, object>> found = workspace != null
                ? WorkspaceComponents(workspace).Cast<Dictionary<string, object>>().Select(c => FindComponent((string) c["itemId"]))
                : components.Where(c => owner == null || Equals(c["ownerItemId"], owner));
            return StandInServer.Complex(StandInServer.Dto(REST_DTO + "ComponentListDTO", new Dictionary<string, object>
            {
                { "items", found.Select(c => StandInServer.Dto(REST_DTO + "ComponentDTO", new Dictionary<string, object> { { "component", ComponentDto(c) } })).ToList() }
            }));
        }

        private object GetBaselineSets(Request request)
        {
            Dictionary<string, object> workspace = FindWorkspace(request.Get("workspaceItemId"));
            return StandInServer.ComplexArray(baselineSets.Where(b => Equals(b["workspaceItemId"], workspace["itemId"]))
                .Select(b => StandInServer.Dto(ITEM_DTO + "BaselineSet", new Dictionary<string, object> { { "itemId", b["itemId"] }, { "name", b["name"] } })));
        }

        /// <summary>
        /// The change sets of a component in a workspace, newest first: those that changed the versionable
        /// "oid" (type/item id) when given, at most n.
        /// </summary>
        private object GetHistory(Request request)
        {
            Dictionary<string, object> workspace = FindWorkspace(request.Get("workspaceItemId"));
            string componentId = request.Get("componentItemId");
            Dictionary<string, object> entry = WorkspaceComponents(workspace).Cast<Dictionary<string, object>>().FirstOrDefault(c => Equals(c["itemId"], componentId));
            if (entry == null)
            {
                throw new ServerError(404, "The component " + componentId + " is not in " + workspace["name"], NOT_FOUND);
            }
            string oid = request.Get("oid");
            int n = Number(request, "n", 0);
            IEnumerable<Dictionary<string, object>> history = ((IList) entry["changeSets"]).Cast<string>().Reverse()
                .Select(id => changeSets.First(cs => Equals(cs["itemId"], id)))
                .Where(cs => oid == null || ((IList) cs["versionables"]).Contains(oid));
            return StandInServer.Complex(StandInServer.Dto(REST_DTO + "HistoryDTO", new Dictionary<string, object>
            {
                { "changeSets", history.Take(n > 0 ? n : int.MaxValue)
                    .Select(cs => StandInServer.Dto(REST_DTO + "ChangeSetDTO", new Dictionary<string, object> { { "itemId", cs["itemId"] }, { "comment", cs["comment"] } })).ToList() }
            }));
        }

        /// <summary>
        /// A page of the components of an owner (all without one), in the order they were last modified,
        /// after the time stamp of the previous page's last one.
        /// </summary>
        private object SearchComponents(Request request)
        {
            string owner = request.Get("ownerItemId");
            long after = long.Parse(request.Get("lastComponentModifiedDate") ?? "0");
            int pageSize = Number(request, "pageSize", 0);
            return ScmComponentList(components
                .Where(c => (owner == null || Equals(c["ownerItemId"], owner)) && Convert.ToInt64(c["dateModified"]) > after)
                .OrderBy(c => Convert.ToInt64(c["dateModified"]))
                .Take(pageSize > 0 ? pageSize : DEFAULT_PAGE));
        }

        private object GetComponentsById(Request request)
        {
            return ScmComponentList(request.GetAll("componentItemIds").Select(FindComponent));
        }

        private object GetContributors(Request request)
        {
            List<string> ids = request.GetAll("contributorItemIds");
            return StandInServer.Complex(StandInServer.Dto(RICH_DTO + "ScmContributorList", new Dictionary<string, object>
            {
                { "contributors", server.Part<RepositoryPart>().Contributors.Where(c => ids.Contains((string) c["itemId"]))
                    .Select(c => StandInServer.Dto(RICH_DTO + "ScmContributor", new Dictionary<string, object> { { "itemId", c["itemId"] }, { "name", c["name"] } })).ToList() }
            }));
        }

        // ---- the model ----

        internal Dictionary<string, object> FindWorkspace(string itemId)
        {
            Dictionary<string, object> workspace = workspaces.FirstOrDefault(w => Equals(w["itemId"], itemId));
            if (workspace == null)
            {
                throw new ServerError(404, "No workspace or stream with the id " + itemId, NOT_FOUND);
            }
            return workspace;
        }

        internal Dictionary<string, object> FindComponent(string itemId)
        {
            Dictionary<string, object> component = components.FirstOrDefault(c => Equals(c["itemId"], itemId));
            if (component == null)
            {
                throw new ServerError(404, "No component with the id " + itemId, NOT_FOUND);
            }
            return component;
        }

        internal static ArrayList WorkspaceComponents(Dictionary<string, object> workspace)
        {
            return (ArrayList) workspace["components"];
        }

        /// <summary>A new component owned by the user, modified now, with no change sets yet.</summary>
        private string NewComponent(string name, Request request)
        {
            string itemId = NewId();
            components.Add(new Dictionary<string, object>
            {
                { "itemId", itemId }, { "name", name }, { "ownerItemId", CurrentContributor(request) }, { "readScope", "public" },
                { "readDefersTo", null }, { "dateModified", (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds }
            });
            return itemId;
        }

        /// <summary>The change sets a component added to a workspace starts with: those of its seed (a workspace or baseline set, which must exist), if any.</summary>
        private ArrayList SeedChangeSets(Dictionary<string, object> command, string componentId)
        {
            if (!command.ContainsKey("seed"))
            {
                return new ArrayList();
            }
            string seedId = (string) command["seedItemId"];
            Dictionary<string, object> seedBaseline = baselineSets.FirstOrDefault(b => Equals(b["itemId"], seedId));
            Dictionary<string, object> seed = FindWorkspace(seedBaseline != null ? (string) seedBaseline["workspaceItemId"] : seedId);
            Dictionary<string, object> entry = WorkspaceComponents(seed).Cast<Dictionary<string, object>>().FirstOrDefault(c => Equals(c["itemId"], componentId));
            return entry == null ? new ArrayList() : new ArrayList((ICollection) entry["changeSets"]);
        }

        private static ArrayList Copy(ArrayList held)
        {
            return new ArrayList(held.Cast<Dictionary<string, object>>()
                .Select(c => new Dictionary<string, object> { { "itemId", c["itemId"] }, { "changeSets", new ArrayList((ICollection) c["changeSets"]) } })
                .ToList());
        }

        private string CurrentContributor(Request request)
        {
            return (string) server.Part<RepositoryPart>().FindByUserId(request.UserId)["itemId"];
        }

        private string OwnerName(Dictionary<string, object> workspace)
        {
            Dictionary<string, object> owner = server.Part<RepositoryPart>().Contributors.FirstOrDefault(c => Equals(c["itemId"], workspace["ownerItemId"]));
            return owner == null ? "" : (string) owner["name"];
        }

        // ---- the DTOs ----

        private static object WorkspaceList(IEnumerable<Dictionary<string, object>> found)
        {
            return StandInServer.Complex(StandInServer.Dto(REST_DTO + "WorkspaceListDTO", new Dictionary<string, object>
            {
                { "items", found.Select(w => StandInServer.Dto(REST_DTO + "WorkspaceListItemDTO", new Dictionary<string, object> { { "workspace", WorkspaceItem(w) } })).ToList() }
            }));
        }

        private Dictionary<string, object> WorkspaceDto(Dictionary<string, object> workspace)
        {
            return StandInServer.Dto(REST_DTO + "WorkspaceDTO", new Dictionary<string, object>
            {
                { "workspace", WorkspaceItem(workspace) },
                { "components", WorkspaceComponents(workspace).Cast<Dictionary<string, object>>().Select(c => ComponentDto(FindComponent((string) c["itemId"]))).ToList() }
            });
        }

        private static Dictionary<string, object> WorkspaceItem(Dictionary<string, object> workspace)
        {
            return StandInServer.Dto(ITEM_DTO + "Workspace", new Dictionary<string, object>
            {
                { "itemId", workspace["itemId"] }, { "stateId", workspace["stateId"] }, { "name", workspace["name"] }
            });
        }

        private static Dictionary<string, object> ComponentDto(Dictionary<string, object> component)
        {
            return StandInServer.Dto(ITEM_DTO + "Component", new Dictionary<string, object> { { "itemId", component["itemId"] }, { "name", component["name"] } });
        }

        private static object ScmComponentList(IEnumerable<Dictionary<string, object>> found)
        {
            return StandInServer.Complex(StandInServer.Dto(RICH_DTO + "ScmComponent2List", new Dictionary<string, object>
            {
                { "components", found.Select(c => StandInServer.Dto(RICH_DTO + "ScmComponent2", new Dictionary<string, object>
                    {
                        { "itemId", c["itemId"] }, { "name", c["name"] }, { "owner", Handle(c["ownerItemId"]) },
                        { "dateModified", c["dateModified"] }, { "readScope", c["readScope"] }, { "readDefersTo", Handle(c["readDefersTo"]) }
                    })).ToList() }
            }));
        }

        private static Dictionary<string, object> Handle(object itemId)
        {
            return itemId == null ? null : StandInServer.Dto(RICH_DTO + "ScmHandle", new Dictionary<string, object> { { "itemId", itemId } });
        }

        // ---- helpers ----

        internal static bool Flag(Request request, string name, bool fallback)
        {
            string value = request.Get(name);
            return value == null ? fallback : string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static int Number(Request request, string name, int fallback)
        {
            int value;
            return int.TryParse(request.Get(name), out value) ? value : fallback;
        }

        internal static string NewId()
        {
            // Ids here are "_" and the first 23 hex digits of a random GUID, 24 characters in all,
            // while item ids made by the team server are "_" and 22 base64-style characters.
            return "_" + Guid.NewGuid().ToString("N").Substring(0, 23);
        }
    }
}
