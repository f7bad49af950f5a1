/*
 * Tests ScmClient's shared DefaultInstance against the StandIn server's source control data. It
 * finds workspaces and streams by owner, project area or name pattern, creates workspaces and
 * streams, and adds and removes their components. It also reads components, file history and
 * baselines. ProjectArea builds a project area working copy locally, with the Core UI team area
 * attached. Names sorts workspace names so the checks do not depend on the order of results, and
 * every call gets a fresh NullProgressMonitor.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.vs.@internal.service.dto;
using Xunit;

namespace com.ibm.team.tests
{
    /// <summary>ScmClient against the stand-in's stubs/data/scm.json.</summary>
    public class ScmTests
    {
        /// <summary>
        /// These are the item ids the tests expect in the server data: the project area, its main
        /// stream and two components.
        /// </summary>
        private const string PROJECT_AREA = "_ProjArea0000000000000001";
        private const string STREAM = "_StreamMain00000000000001";
        private const string CORE = "_CompCore0000000000000001";
        private const string UI = "_CompUi000000000000000002";

        private readonly ScmClient scm = ScmClient.DefaultInstance;

        private static ProjectAreaWorkingCopy ProjectArea(ITeamRepository repository)
        {
            ProjectAreaWorkingCopy projectArea = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = PROJECT_AREA, Name = "JUnit Project" });
            // The components test expects the UI component's owner to be named Core UI, which is
            // the team area added here.
            projectArea.teamAreas.Add(new TeamAreaWorkingCopy(projectArea, "_TeamArea0000000000000002", "Core UI"));
            return projectArea;
        }

        private static string[] Names(IEnumerable<Workspace> workspaces)
        {
            // Sorting by name makes the array comparisons independent of the order the server
            // returns.
            return workspaces.Select(w => w.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void FindsWorkspacesAndStreams()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.LoggedIn("alice");

                Assert.Equal(new[] { "Alice Main Workspace" }, Names(scm.GetCurrentContributorWorkspaces(repository, new NullProgressMonitor())));
                Assert.Equal(new[] { "Main Stream" }, Names(scm.GetStreamsForProjectArea(ProjectArea(repository), new NullProgressMonitor())));
                // In the criteria, % acts as a wildcard and the match ignores case: "main%" finds
                // Main Stream. "%Workspace" finds both workspaces but no stream.
                Assert.Equal(new[] { "Main Stream" }, Names(scm.GetStreamsBasedOnCriteria(repository, "main%", null, new NullProgressMonitor()).Items.Select(i => i.Workspace)));
                Assert.Equal(new[] { "Alice Main Workspace", "Bob Main Workspace" },
                    Names(scm.GetWorkspacesBasedOnCriteria(repository, "%Workspace", null, new NullProgressMonitor()).Items.Select(i => i.Workspace)));
                // A contributor's full name as the criteria finds that person's workspace. A
                // pattern with no match gives an empty result, not null.
                Assert.Equal(new[] { "Bob Main Workspace" }, Names(scm.GetWorkspaceAndStreamsBasedOnCriteria(repository, "Bob Brown", new NullProgressMonitor(), null).Select(i => i.Workspace)));
                Assert.Empty(scm.GetWorkspaceAndStreamsBasedOnCriteria(repository, "Nothing%", new NullProgressMonitor(), null));
            }
        }

        [Fact]
        public void CreatesWorkspacesAndStreamsAndChangesTheirComponents()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.LoggedIn("alice");
                Workspace seed = scm.GetCurrentContributorWorkspaces(repository, new NullProgressMonitor())[0];

                // The new workspace is seeded from alice's existing one with only the Core
                // component, and it then shows the file's two change sets.
                WorkspaceDTO created = scm.CreateWorkspace(repository, "Alice Feature", null, seed, new List<string> { CORE }, new NullProgressMonitor());
                Assert.Equal(new[] { "Alice Feature", "Alice Main Workspace" }, Names(scm.GetCurrentContributorWorkspaces(repository, new NullProgressMonitor())));
                Assert.Equal(2, scm.GetFileHistory(repository, created.Workspace.ItemId, CORE, "_FileMain0000000000000001", new NullProgressMonitor()).ChangeSets.Length);

                // no seed: the components start empty (a seed with an empty id would be refused)
                WorkspaceDTO stream = scm.CreateStream(repository, PROJECT_AREA, "ProjectArea", "Release Stream", null, new List<string> { CORE, UI }, null, new NullProgressMonitor());
                // The components come back in the order of the id list: Core, then UI.
                Assert.Equal(new[] { "Core", "UI" }, stream.Components.Select(c => c.Name).ToArray());
                Assert.Equal(new[] { "Main Stream", "Release Stream" }, Names(scm.GetStreamsForProjectArea(ProjectArea(repository), new NullProgressMonitor())));

                // Each change returns a new WorkspaceDTO, and the next change takes the Workspace
                // from the latest one. That is why the delete is given added.Workspace.
                WorkspaceDTO added = scm.AddNewComponentToWorkspace(repository, created.Workspace, "Tools", new NullProgressMonitor());
                WorkspaceDTO removed = scm.DeleteComponentFromWorkspace(repository, added.Workspace, CORE, new NullProgressMonitor());
                Assert.Equal(new[] { "Tools" }, removed.Components.Select(c => c.Name).ToArray());
                // Reading the components again by item id confirms that only Tools is left: Core
                // was there at creation, Tools was added, and Core was removed.
                Assert.Equal(new[] { "Tools" }, scm.GetComponentsByWorkspace(repository, created.Workspace.ItemId, new NullProgressMonitor()).Select(c => c.Name).ToArray());
                // a change from a stale state is refused
                Assert.Throws<TeamRepositoryException>(() => scm.DeleteComponentFromWorkspace(repository, added.Workspace, CORE, new NullProgressMonitor()));
            }
        }

        [Fact]
        public void ReadsComponentsHistoryAndBaselines()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.LoggedIn("bob");

                // The components are read as bob. Each name is paired with its owner: the project
                // area for Core, and the Core UI team area for UI.
                List<ComponentWorkingCopy> components = scm.GetComponentsForProjectArea(repository, ProjectArea(repository), new NullProgressMonitor());
                Assert.Equal(new[] { "Core:JUnit Project", "UI:Core UI" }, components.Select(c => c.Name + ":" + c.Owner.Name).ToArray());
                // UI is owned by a team area, yet its visibility names the project area as the
                // defining parent.
                Assert.Equal(PROJECT_AREA, components[1].Visibility.DefiningParentItemId);

                // The file's history on the main stream has two change sets, compared here by
                // their comments.
                Assert.Equal(new[] { "Fix the parser", "Initial import" },
                    scm.GetFileHistory(repository, STREAM, CORE, "_FileMain0000000000000001", new NullProgressMonitor()).ChangeSets.Select(c => c.Comment).ToArray());
                Assert.Equal(new[] { "Release 1.0", "Release 1.1" }, scm.GetBaselines(repository, STREAM, new NullProgressMonitor()).Select(b => b.Name).ToArray());

                // An unknown workspace id throws TeamRepositoryException.
                Assert.Throws<TeamRepositoryException>(() => scm.GetWorkspace(repository, "_NoSuchWorkspace", new NullProgressMonitor()));
            }
        }
    }
}
