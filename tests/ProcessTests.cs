/*
 * Drives the process client against the server that StandIn provides, after logging a user in. It
 * lists, connects and disconnects project areas, reads team-area hierarchies and their members,
 * and looks up services in the root services. Connections are saved to process.prefs under the
 * user's application data folder. NewProcessClient creates a separate ProcessClient, so a test can
 * check what a new client reads from that file. ProcessClient.DefaultInstance is shared, so each
 * test that connects an area disconnects it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.process.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;
using Xunit;


namespace com.ibm.team.tests
{
    public class ProcessTests
    {
        /// <summary>
        /// These are the item ids the tests expect the server data to hold for the JUnit project
        /// area and the Core Team area.
        /// </summary>
        private const string JUNIT = "_ProjArea0000000000000001";
        private const string CORE_TEAM = "_TeamArea0000000000000001";

        /// <summary>A process client as the program makes it at start: it reads the saved connections (process.prefs).</summary>
        private static IProcessClient NewProcessClient()
        {
            // Passing true lets Activator use a non-public parameterless constructor.
            return (IProcessClient) Activator.CreateInstance(typeof(ProcessClient), true);
        }

        [Fact]
        public void ProjectAreasAreListedConnectedReadBackAndDisconnected()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.LoggedIn("alice");
                IProcessClient client = ProcessClient.DefaultInstance;

                List<ProjectAreaWorkingCopy> areas = client.GetAllProjectAreas(repository, null);
                // The two-argument call returns Banking and JUnit Project in that order. The call
                // with false and true returns only Old Prototype, whose DisplayName ends in
                // "(archived)".
                Assert.Equal(new[] { "Banking", "JUnit Project" }, areas.Select(a => a.DTO.Name));
                Assert.Equal("Old Prototype [stand-in] (archived)", client.GetAllProjectAreas(repository, false, true, null).Single().DisplayName);

                ProjectAreaWorkingCopy junit = areas.Single(a => a.DTO.ItemId == JUNIT);
                // Connecting also writes the connection out, which the read-back through a new
                // client below depends on.
                client.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { junit });
                Assert.True(client.IsProjectAreaConnected(junit));

                // The new client's logged-in areas are filtered by Parent to keep the one that
                // belongs to this repository.
                ProjectAreaWorkingCopy readBack = NewProcessClient().GetLoggedInProjectAreas().Single(a => a.Parent == repository);
                Assert.Equal(JUNIT, readBack.DTO.ItemId);
                Assert.Equal("JUnit Project [stand-in]", readBack.DisplayName);

                // After the disconnect, a new client finds no connected areas, which shows the
                // removal was saved as well.
                client.DisconnectProjectAreas(new List<ProjectAreaWorkingCopy> { junit });
                Assert.False(client.IsProjectAreaConnected(junit));
                Assert.Empty(NewProcessClient().GetConnectedProjectAreas(repository));
            }
        }

        [Fact]
        public void TeamAreasComeBackWithTheirMembers()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.LoggedIn("alice");
                IProcessClient client = ProcessClient.DefaultInstance;
                ProjectAreaWorkingCopy junit = client.GetProjectAreaByUUID(repository, JUNIT, null);

                // The roots are Core Team and Documentation. Core UI appears only when the
                // hierarchy is asked for below Core Team.
                List<TeamAreaWorkingCopy> roots = client.GetTeamAreaHierarchyForProjectArea(junit, null);
                Assert.Equal(new[] { "Core Team", "Documentation" }, roots.Select(t => t.Name));
                Assert.Equal("Core UI", client.GetTeamAreaHierarchyForTeamArea(roots[0], null).Single().Name);

                Assert.Equal("Core Team", client.GetTeamAreaByUUID(repository, CORE_TEAM, null).Name);
                // Core Team's members are alice and bob. Bob's process areas include Core Team and
                // also its child Core UI.
                Assert.Equal(new[] { "alice", "bob" }, client.GetContributorsForTeamArea(repository, CORE_TEAM, null).Select(c => c.UserId));
                Assert.Equal(new[] { "Core Team", "Core UI" }, client.GetProcessAreasForUser(repository, "bob").Select(t => t.Name));

                // "?" becomes the server's one-character wildcard
                ContributorWorkingCopy carol = client.GetContributors("c?rol", ContributorSearchField.USERID, false, false, false, null, repository, null).Single();
                // Carol, matched by the wildcard search, belongs only to Documentation.
                Assert.Equal("Documentation", carol.ProcessAreas.Single().Name);
            }
        }

        [Fact]
        public void UnknownUuidsAreErrorsAndStaleConnectionsAreDropped()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.LoggedIn("alice");
                IProcessClient client = ProcessClient.DefaultInstance;
                // Looking up an id the server lacks throws TeamRepositoryException instead of
                // returning null.
                Assert.Throws<TeamRepositoryException>(() => client.GetProjectAreaByUUID(repository, "_NoSuchArea", null));
                Assert.Throws<TeamRepositoryException>(() => client.GetContributorsForTeamArea(repository, "_NoSuchTeam", null));

                // a saved connection to a project area the server no longer has is left out at start
                ProjectAreaWorkingCopy gone = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_NoSuchArea", Name = "Gone" });
                client.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { gone });
                // The file check shows the connection is written even though the area does not
                // exist; the new client below leaves it out when it loads.
                Assert.Contains("_NoSuchArea", File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IBM", "RTC", "process.prefs")));
                Assert.Empty(NewProcessClient().GetConnectedProjectAreas(repository));
                // Disconnecting removes the saved entry from the shared process.prefs.
                client.DisconnectProjectAreas(new List<ProjectAreaWorkingCopy> { gone });
            }
        }

        [Fact]
        public void JfsClientFindsServicesAndOperationsInTheRootServices()
        {
            using (StandIn standIn = new StandIn())
            {
                IJFSClient jfs = JFSClient.GetInstance(standIn.LoggedIn("alice"));
                string service = standIn.Server.Url + "service/com.ibm.team.vs.service.IVSClientService/";
                // Each address equals the server's Url, ending in a slash, followed by a path: the
                // service paths for the project area service and named operations, and
                // jfs/operations for the operation service. An unknown operation id yields null,
                // not an exception.
                Assert.Equal(service + "AllProjectAreas", jfs.GetProjectAreaServiceURL(null));
                Assert.Equal(standIn.Server.Url + "jfs/operations", jfs.GetOperationServiceURL(null));
                Assert.Equal(service + "Iterations", jfs.GetOperationURI("com.ibm.team.vs.service.IVSClientService.Iterations", null));
                Assert.Null(jfs.GetOperationURI("NoSuchOperation", null));
            }
        }
    }
}
