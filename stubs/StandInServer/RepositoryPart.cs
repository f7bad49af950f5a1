// STAND-IN (see StandInServer.cs): login, repository id, server status, contributors and the
// licence admin service of the team server, from data/repository.json.
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.stubs
{
    public class RepositoryPart : IServerPart
    {
        private const string CONTRIBUTOR_SERVICE = "com.ibm.team.repository.common.internal.IContributorRestService";
        private const string STATUS_SERVICE = "com.ibm.team.repository.service.internal.IServerStatusRestService";
        private const string ADMIN_SERVICE = "com.ibm.team.repository.service.internal.IAdminRestService";
        private const string LICENSE_SERVICE = "com.ibm.team.repository.service.internal.ILicenseAdminRestService";
        private const string INITIALIZER = "secure/service/com.ibm.team.repository.service.internal.webuiInitializer.IWebUIInitializerRestService/initializationData";

        private StandInServer server;
        private Dictionary<string, object> data;

        /// <summary>The users: itemId, userId, name, emailAddress, password, archived.</summary>
        public List<Dictionary<string, object>> Contributors { get; private set; }

        public void Register(StandInServer server)
        {
            this.server = server;
            data = server.LoadData("repository");
            Contributors = ((System.Collections.ArrayList) data["contributors"]).Cast<Dictionary<string, object>>().ToList();

            server.Route(INITIALIZER, Initialize);
            server.Route("j_security_check", SecurityCheck);
            server.Route("repo/repositoryId", r => (string) data["repositoryId"]);
            server.Service(STATUS_SERVICE, "ServerInfo", ServerInfo);
            server.Service(CONTRIBUTOR_SERVICE, "CurrentContributor", r => StandInServer.Complex(ContributorDto(FindByUserId(server.RequireUser(r)))));
            server.Service(CONTRIBUTOR_SERVICE, "Contributors", GetContributors);
            server.Service(ADMIN_SERVICE, "ContributorByUUID", ContributorByUUID);
            foreach (string method in new[] { "LicenseInfo", "AssignedLicenses", "TerminateLeases" })
            {
                // The team server answers LicenseInfo, AssignedLicenses and TerminateLeases from
                // its licence data; this stub registers all three on one handler that always
                // throws 403, so no client gets licence data from it.
                server.Service(LICENSE_SERVICE, method, RefuseLicence);
            }
        }

        /// <summary>Without a session the web UI asks for the form login.</summary>
        private object Initialize(Request request)
        {
            if (request.UserId == null)
            {
                request.Response.AddHeader(StandInServer.AUTH_HEADER, "authrequired");
            }
            return "{}";
        }

        /// <summary>The form login: a session cookie for a known user and password, "authfailed" otherwise.</summary>
        private object SecurityCheck(Request request)
        {
            Dictionary<string, object> user = FindByUserId(request.Get("j_username"));
            if (user == null || !Equals(user["password"], request.Get("j_password")) || (bool) user["archived"])
            {
                request.Response.AddHeader(StandInServer.AUTH_HEADER, "authfailed");
                return "";
            }
            request.Response.AppendCookie(new System.Net.Cookie("JSESSIONID", server.NewSession((string) user["userId"]), "/"));
            return "";
        }

        private object ServerInfo(Request request)
        {
            server.RequireUser(request);
            Dictionary<string, object> info = (Dictionary<string, object>) data["serverInfo"];
            return StandInServer.Complex(StandInServer.Dto("com.ibm.team.repository.service.internal.dto:ServerInfoDTO", new Dictionary<string, object>
            {
                { "databaseAvailable", info["databaseAvailable"] },
                { "buildId", info["buildId"] },
                { "version", info["version"] },
                { "publicURI", server.Url },
                { "serverState", StandInServer.Dto("com.ibm.team.repository.service.internal.dto:ServerStateDTO", new Dictionary<string, object>
                    {
                        { "serverStateId", info["serverStateId"] }, { "lastStateChangeMessage", info["lastStateChangeMessage"] }
                    })
                }
            }));
        }

        /// <summary>Contributors whose name or user id contains the given text (case-insensitive); no filter gives all.</summary>
        private object GetContributors(Request request)
        {
            server.RequireUser(request);
            string name = request.Get("name");
            string userId = request.Get("userId");
            return StandInServer.ComplexArray(Contributors
                .Where(c => Contains(c["name"], name) && Contains(c["userId"], userId))
                .Select(ContributorDto));
        }

        private object ContributorByUUID(Request request)
        {
            server.RequireUser(request);
            Dictionary<string, object> user = Contributors.FirstOrDefault(c => Equals(c["itemId"], request.Get("uuid")));
            if (user == null)
            {
                throw new ServerError(404, "No contributor with UUID " + request.Get("uuid"), "com.ibm.team.repository.common.ItemNotFoundException");
            }
            return StandInServer.Complex(StandInServer.Dto("com.ibm.team.repository.service.internal.dto:ContributorDTO", Fields(user)));
        }

        /// <summary>This stand-in has no licence server: every licence call is refused.</summary>
        private object RefuseLicence(Request request)
        {
            server.RequireUser(request);
            throw new ServerError(403, "The licence service is not available on this server", "com.ibm.team.repository.common.PermissionDeniedException");
        }

        public Dictionary<string, object> FindByUserId(string userId)
        {
            return Contributors.FirstOrDefault(c => string.Equals((string) c["userId"], userId, StringComparison.OrdinalIgnoreCase));
        }

        public static Dictionary<string, object> ContributorDto(Dictionary<string, object> user)
        {
            return StandInServer.Dto("com.ibm.team.repository:Contributor", Fields(user));
        }

        private static Dictionary<string, object> Fields(Dictionary<string, object> user)
        {
            return user.Where(f => f.Key != "password").ToDictionary(f => f.Key, f => f.Value);
        }

        private static bool Contains(object value, string part)
        {
            return string.IsNullOrEmpty(part) || (value as string ?? "").IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
