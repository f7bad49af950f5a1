// STAND-IN (see StandInServer.cs): the process service of the team server (IVSClientService): project
// areas, team areas, their members, development lines and iterations, from data/process.json; members
// name the users of data/repository.json by userId.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace com.ibm.team.stubs
{
    public class ProcessPart : IServerPart
    {
        internal const string VS_SERVICE = "com.ibm.team.vs.service.IVSClientService";
        private const string DTO = "com.ibm.team.vs.internal.service.dto:";
        private const string NOT_FOUND = "com.ibm.team.repository.common.ItemNotFoundException";

        private StandInServer server;
        private List<Dictionary<string, object>> projectAreas;

        public void Register(StandInServer server)
        {
            this.server = server;
            projectAreas = StandInServer.List(server.LoadData("process"), "projectAreas");

            server.Service(VS_SERVICE, "AllProjectAreas", AllProjectAreas);
            server.Service(VS_SERVICE, "ProjectAreaByUUID", r => StandInServer.Complex(AreaDto(Project(r), true, false)));
            server.Service(VS_SERVICE, "ProjectHierarchy", r => StandInServer.Complex(AreaDto(Project(r), false, true)));
            server.Service(VS_SERVICE, "TeamAreaByUUID", r => StandInServer.Complex(AreaDto(TeamArea(r), true, false)));
            server.Service(VS_SERVICE, "HierarchyForTeamArea", r => StandInServer.Complex(AreaDto(TeamArea(r), false, true)));
            server.Service(VS_SERVICE, "ProcessAreasForUser", ProcessAreasForUser);
            server.Service(VS_SERVICE, "Contributors", Contributors);
            server.Service(VS_SERVICE, "ProjectDevelopmentLines", r => RepoItems("DevelopmentLineDTO", StandInServer.List(Project(r), "developmentLines"), r));
            server.Service(VS_SERVICE, "Iterations", r => RepoItems("IterationDTO", StandInServer.List(DevelopmentLine(Get(r, "uuid")), "iterations"), r));
            server.Service(VS_SERVICE, "TeamAreaIterations", TeamAreaIterations);
        }

        /// <summary>All project areas, archived ones hidden or alone as asked, optionally those whose name contains nameFilter.</summary>
        private object AllProjectAreas(Request request)
        {
            server.RequireUser(request);
            bool hideArchived = request.Get("hideArchivedProjects") == "True";
            bool onlyArchived = request.Get("onlyArchivedProjects") == "True";
            string nameFilter = request.Get("nameFilter");
            return StandInServer.ComplexArray(projectAreas
                .Where(p => !(hideArchived && Archived(p)) && !(onlyArchived && !Archived(p)))
                .Where(p => string.IsNullOrEmpty(nameFilter) || ((string) p["name"]).IndexOf(nameFilter, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(p => AreaDto(p, false, false)));
        }

        /// <summary>
        /// The project areas the user is a member of, or has a team area in; each with, as children, the
        /// branches of its team area tree that hold a team area the user is a member of.
        /// </summary>
        private object ProcessAreasForUser(Request request)
        {
            server.RequireUser(request);
            Dictionary<string, object> user = request.Get("userId") != null
                ? server.Part<RepositoryPart>().FindByUserId(request.Get("userId"))
                : server.Part<RepositoryPart>().Contributors.FirstOrDefault(c => Equals(c["itemId"], request.Get("itemId")));
            if (user == null)
            {
                throw new ServerError(404, "No user " + (request.Get("userId") ?? request.Get("itemId")), NOT_FOUND);
            }
            string userId = (string) user["userId"];
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> project in projectAreas)
            {
                List<Dictionary<string, object>> children = UserBranches(StandInServer.List(project, "teamAreas"), userId);
                if (children.Count > 0 || IsMember(project, userId))
                {
                    Dictionary<string, object> dto = AreaDto(project, false, false);
                    dto["children"] = children;
                    result.Add(dto);
                }
            }
            return StandInServer.ComplexArray(result);
        }

        private List<Dictionary<string, object>> UserBranches(List<Dictionary<string, object>> teamAreas, string userId)
        {
            List<Dictionary<string, object>> branches = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> teamArea in teamAreas)
            {
                List<Dictionary<string, object>> children = UserBranches(StandInServer.List(teamArea, "teamAreas"), userId);
                if (children.Count > 0 || IsMember(teamArea, userId))
                {
                    Dictionary<string, object> dto = AreaDto(teamArea, false, false);
                    dto["children"] = children;
                    branches.Add(dto);
                }
            }
            return branches;
        }

        /// <summary>
        /// One page of the users matching the search term (SQL LIKE: % any text, _ one character) in the
        /// search field (name, userId, emailaddress; none: any of them), with the process areas they are members of.
        /// </summary>
        private object Contributors(Request request)
        {
            server.RequireUser(request);
            string field = request.Get("searchField");
            string[] fields = field == null ? new[] { "name", "userId", "emailAddress" }
                : new[] { field.Equals("emailaddress", StringComparison.OrdinalIgnoreCase) ? "emailAddress" : field };
            Regex pattern = new Regex("^" + Regex.Escape(request.Get("searchTerm") ?? "%").Replace("%", ".*").Replace("_", ".") + "$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string[] filterOut = (request.Get("filterOutUsers") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            List<Dictionary<string, object>> found = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> user in server.Part<RepositoryPart>().Contributors)
            {
                string userId = (string) user["userId"];
                List<Dictionary<string, object>> areas = AllAreas().Where(a => IsMember(a, userId)).ToList();
                if (!fields.Any(f => user.ContainsKey(f) && pattern.IsMatch(user[f] as string ?? ""))
                    || (request.Get("hideArchivedUsers") == "True" && (bool) user["archived"])
                    || (request.Get("hideUnassigned") == "True" && areas.Count == 0)
                    || (request.Get("hideAdminGuest") == "True" && (userId.Equals("ADMIN", StringComparison.OrdinalIgnoreCase) || userId.Equals("guest", StringComparison.OrdinalIgnoreCase)))
                    || filterOut.Contains(userId) || filterOut.Contains((string) user["itemId"]))
                {
                    continue;
                }
                Dictionary<string, object> dto = ContributorDto(user);
                dto["processAreas"] = areas.Select(a => AreaDto(a, false, false)).ToList();
                found.Add(dto);
            }
            int pageSize = int.Parse(request.Get("pageSize") ?? found.Count.ToString());
            int pageNum = int.Parse(request.Get("pageNum") ?? "0");
            return StandInServer.Complex(StandInServer.Dto(DTO + "ResultSetDTO", new Dictionary<string, object>
            {
                { "count", found.Count }, { "elements", found.Skip(pageNum * pageSize).Take(pageSize).ToList() }
            }));
        }

        /// <summary>The iterations of the development line the team area works on (none if it has none).</summary>
        private object TeamAreaIterations(Request request)
        {
            Dictionary<string, object> teamArea = TeamArea(request);
            string lineId = teamArea.ContainsKey("developmentLine") ? (string) teamArea["developmentLine"] : null;
            return RepoItems("IterationDTO", lineId == null ? new List<Dictionary<string, object>>() : StandInServer.List(DevelopmentLine(lineId), "iterations"), request);
        }

        private object RepoItems(string dtoClass, List<Dictionary<string, object>> items, Request request)
        {
            bool includeArchived = request.Get("includeArchived") == "True";
            return StandInServer.ComplexArray(items
                .Where(i => includeArchived || !Archived(i))
                .Select(i => StandInServer.Dto(DTO + dtoClass, new Dictionary<string, object> { { "itemId", i["itemId"] }, { "name", i["name"] } })));
        }

        // ---- the model ----

        private Dictionary<string, object> Project(Request request)
        {
            server.RequireUser(request);
            string uuid = request.Get("uuid");
            Dictionary<string, object> project = projectAreas.FirstOrDefault(p => Equals(p["itemId"], uuid));
            if (project == null)
            {
                throw new ServerError(404, "No project area with UUID " + uuid, NOT_FOUND);
            }
            return project;
        }

        private Dictionary<string, object> TeamArea(Request request)
        {
            server.RequireUser(request);
            string uuid = request.Get("uuid");
            Dictionary<string, object> teamArea = AllAreas().FirstOrDefault(a => !projectAreas.Contains(a) && Equals(a["itemId"], uuid));
            if (teamArea == null)
            {
                throw new ServerError(404, "No team area with UUID " + uuid, NOT_FOUND);
            }
            return teamArea;
        }

        private Dictionary<string, object> DevelopmentLine(string uuid)
        {
            Dictionary<string, object> line = projectAreas.SelectMany(p => StandInServer.List(p, "developmentLines")).FirstOrDefault(l => Equals(l["itemId"], uuid));
            if (line == null)
            {
                throw new ServerError(404, "No development line with UUID " + uuid, NOT_FOUND);
            }
            return line;
        }

        /// <summary>The project areas and, under each, its team areas at any depth.</summary>
        private IEnumerable<Dictionary<string, object>> AllAreas()
        {
            return projectAreas.SelectMany(p => new[] { p }.Concat(Descendants(p)));
        }

        private static IEnumerable<Dictionary<string, object>> Descendants(Dictionary<string, object> area)
        {
            return StandInServer.List(area, "teamAreas").SelectMany(t => new[] { t }.Concat(Descendants(t)));
        }

        /// <summary>
        /// A project area (ProjectAreaDTO) or team area (TeamAreaDTO): id and name, with its members
        /// and/or its tree of team areas as asked.
        /// </summary>
        private Dictionary<string, object> AreaDto(Dictionary<string, object> area, bool withMembers, bool withChildren)
        {
            bool isProject = projectAreas.Contains(area);
            Dictionary<string, object> fields = new Dictionary<string, object> { { "itemId", area["itemId"] }, { "name", area["name"] } };
            if (isProject)
            {
                fields["archived"] = Archived(area);
            }
            if (withMembers)
            {
                fields["members"] = ((IEnumerable) area["members"]).Cast<string>()
                    .Select(id => server.Part<RepositoryPart>().FindByUserId(id)).Where(u => u != null).Select(ContributorDto).ToList();
            }
            if (withChildren)
            {
                fields["children"] = StandInServer.List(area, "teamAreas").Select(t => AreaDto(t, false, true)).ToList();
            }
            return StandInServer.Dto(DTO + (isProject ? "ProjectAreaDTO" : "TeamAreaDTO"), fields);
        }

        private static Dictionary<string, object> ContributorDto(Dictionary<string, object> user)
        {
            return StandInServer.Dto(DTO + "ContributorDTO", user.Where(f => f.Key != "password").ToDictionary(f => f.Key, f => f.Value));
        }

        private static bool IsMember(Dictionary<string, object> area, string userId)
        {
            return ((IEnumerable) area["members"]).Cast<string>().Any(m => string.Equals(m, userId, StringComparison.OrdinalIgnoreCase));
        }

        private static bool Archived(Dictionary<string, object> item)
        {
            return item.ContainsKey("archived") && (bool) item["archived"];
        }

        private string Get(Request request, string name)
        {
            server.RequireUser(request);
            return request.Get(name);
        }
    }
}
