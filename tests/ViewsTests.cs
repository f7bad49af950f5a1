/*
 * Tests three views against StandIn servers: the Repository Connections tree built by
 * ConnectionsDataProvider, the automatic login started by RepositoryAutoLoginHandler, and the
 * Pending Changes band's model read through PendingChangesModel.FromCache. Each test logs in,
 * changes connections, project areas or sandbox files, and then checks that the tree or model
 * follows the change. Connections and project areas are registered with the client's shared
 * singletons, so the finally blocks log out, disconnect and remove what a test added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.explorer.repositoryconnections;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.util;
using Xunit;

namespace com.ibm.team.tests
{
    /// <summary>
    /// The Repository Connections view: the tree its page shows and the login when it opens; the Pending
    /// Changes band: what it shows. The pages and menus are WPF (built, not run here); the tree items are not.
    /// </summary>
    public class ViewsTests
    {
        /// <summary>
        /// This is the image a repository item carries while its connection is logged in. The tests
        /// compare it by URI to read the item's login state.
        /// </summary>
        private static readonly Uri LoggedInImage = ProcessImageCollection.GetImageUri("repository_logged_in.gif");

        /// <summary>
        /// The provider as its constructor leaves it. Under Mono the constructor stops at its last step,
        /// telling RepositoryConnectionsEventMediator that the tree is loaded: Mono can't load that mediator,
        /// whose other events carry WPF arguments. The constructor is run on an allocated provider so that
        /// the tree and the event subscriptions it made before are kept.
        /// </summary>
        private static ConnectionsDataProvider NewProvider()
        {
            ConnectionsDataProvider provider = (ConnectionsDataProvider) FormatterServices.GetUninitializedObject(typeof(ConnectionsDataProvider));
            try
            {
                typeof(ConnectionsDataProvider).GetConstructor(Type.EmptyTypes).Invoke(provider, null);
            }
            catch (TargetInvocationException e) when (Type.GetType("Mono.Runtime") != null)
            {
                // Any other inner exception fails the test, so only this known stop is accepted.
                Assert.IsType<BadImageFormatException>(e.InnerException);
            }
            return provider;
        }

        [Fact]
        public void TheConnectionsTreeListsTheConnectionsAndProjectAreasAndFollowsThem()
        {
            using (StandIn standIn = new StandIn())
            using (StandIn other = new StandIn())
            {
                ITeamRepository alice = standIn.LoggedIn("alice");
                // Single throws unless exactly one project area has this name.
                ProjectAreaWorkingCopy junit = ProcessClient.DefaultInstance.GetAllProjectAreas(alice, null).Single(a => a.DTO.Name == "JUnit Project");
                // Connecting the project area is what puts it under the tree's second root.
                ProcessClient.DefaultInstance.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { junit });
                try
                {
                    // The provider's items are two roots: repositories first, then project areas.
                    TreeItems items = NewProvider().GetItems();
                    TreeItem repositories = items[0], projectAreas = items[1];
                    TATreeItem item = (TATreeItem) repositories.FindSubItem(alice);
                    Assert.Equal(TATreeItemType.repo, item.Type);
                    Assert.Equal(LoggedInImage, item.Image);
                    // The name is the project area's name followed by the connection name that
                    // StandIn.Repository sets.
                    Assert.Equal("JUnit Project [stand-in]", projectAreas.FindSubItem(junit).Name);

                    alice.Logout();
                    // The existing tree item follows the logout, with no new provider, because the
                    // provider subscribed to connection events when it was built.
                    Assert.NotEqual(LoggedInImage, item.Image);
                    // The login handler neither challenges the user nor retries, so the password
                    // has to be on the connection info before logging in again.
                    alice.ConnectionInfo.Password = "alice-pw";
                    alice.Login(new StandIn.LoginHandler());
                    Assert.Equal(LoggedInImage, item.Image);

                    // Only creating the connection adds its item, without any login. Removing it
                    // from the client takes the item out again.
                    ITeamRepository bob = other.Repository("bob", "bob-pw");
                    Assert.NotNull(repositories.FindSubItem(bob));
                    TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(bob);
                    Assert.Null(repositories.FindSubItem(bob));
                    ProcessClient.DefaultInstance.DisconnectProjectAreas(new List<ProjectAreaWorkingCopy> { junit });
                    Assert.Null(projectAreas.FindSubItem(junit));
                }
                finally
                {
                    // This runs even when the body has already disconnected and logged out, so
                    // connections and project areas don't carry over into later tests.
                    ProcessClient.DefaultInstance.DisconnectProjectAreas(new List<ProjectAreaWorkingCopy> { junit });
                    alice.Logout();
                    TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(alice);
                }
            }
        }

        [Fact]
        public void OpeningTheViewLogsInTheConnectionsMarkedToLogInAutomatically()
        {
            using (StandIn standIn = new StandIn())
            using (StandIn other = new StandIn())
            {
                ITeamRepository auto = standIn.Repository("alice", "alice-pw");
                // Only this connection is marked for automatic login. The unmarked one on the
                // other server shows that the others are left alone.
                auto.ConnectionInfo.AutoLogin = true;
                ITeamRepository manual = other.Repository("bob", "bob-pw");
                try
                {
                    // the first use of the handler (once a process, as the view opens) logs in, in the background
                    RepositoryAutoLoginHandler handler = RepositoryAutoLoginHandler.DefaultInstance;
                    // The login runs in the background, so the test polls every 50 ms, at most 100
                    // times (about five seconds). The assertion below fails if the login has not
                    // finished by then.
                    for (int i = 0; i < 100 && auto.State != TeamRepositoryState.LOGGED_IN; i++)
                    {
                        Thread.Sleep(50);
                    }
                    Assert.Equal(TeamRepositoryState.LOGGED_IN, auto.State);
                    Assert.NotEqual(TeamRepositoryState.LOGGED_IN, manual.State);
                }
                finally
                {
                    auto.Logout();
                    TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(auto);
                    TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(manual);
                }
            }
        }
    

        [Fact]
        public void ThePendingChangesBandShowsItsInitialPageUntilASandboxIsSetThenItsPendingChanges()
        {
            using (StandIn standIn = new StandIn())
            {
                // Disconnecting whatever copy file area the cache holds leaves the band with no
                // sandbox. A null Sandbox means the band shows its initial page.
                SyncCache.Instance.DisconnectCopyFileArea(SyncCache.Instance.GetCopyFileArea());
                Assert.Null(PendingChangesModel.FromCache().Sandbox);

                ITeamRepository alice;
                string sandbox = FilesystemTests.Sandbox(standIn, out alice);
                string main = Path.Combine(sandbox, "src", "main.c"), util = Path.Combine(sandbox, "src", "util.c");
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, new NullProgressMonitor());
                // A freshly loaded and refreshed sandbox has no pending components.
                Assert.Empty(PendingChangesModel.FromCache().Components);

                // all checked in, not delivered: the component with its change set; once delivered nothing is pending
                File.WriteAllText(main, "int main() { return 1; }\n");
                // The last argument is the change set comment. It becomes the name of the
                // component's sub-item checked below.
                CheckinUndoUtility.CheckIn(sandbox, Path.Combine(sandbox, "src"), new List<string> { main }, false, "Main");
                TreeItem checkedIn = PendingChangesModel.FromCache().Components.Single();
                Assert.Equal(new[] { "Core", "Main" }, new[] { checkedIn.Name }.Concat(checkedIn.SubItems.Select(i => i.Name)));
                // The workspace accepts the stream's incoming change set before the deliver.
                FilesystemClient.DefaultInstance.Accept(sandbox, "_WorkspaceAlice0000000001", "_CompCore0000000000000001", null, new NullProgressMonitor());
                DeliverAndAssociateWorkItem.DeliverWithProgress(sandbox, new[] { main });
                Assert.Empty(PendingChangesModel.FromCache().Components);

                File.WriteAllText(main, "int main() { return 2; }\n");
                CheckinUndoUtility.CheckIn(sandbox, Path.Combine(sandbox, "src"), new List<string> { main }, false, "Main");
                File.WriteAllText(util, "int util = 2;\n");
                // One file is checked in and one is only changed. After the refresh both appear
                // under the component, the change set first and then the file by its path relative
                // to the sandbox, e.g. src/util.c.
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, new NullProgressMonitor());
                PendingChangesModel model = PendingChangesModel.FromCache();
                TreeItem core = model.Components.Single();
                Assert.Equal(new[] { "Core", "Main", Path.Combine("src", "util.c") }, new[] { core.Name, core.SubItems[0].Name, core.SubItems[1].Name });
                Assert.IsType<ChangeSetWrapper>(core.SubItems[0].Handle);
                // The file's handle is a FileItemWrapper whose Path is the full path, not the
                // shown relative name.
                FileItemWrapper file = (FileItemWrapper) core.SubItems[1].Handle;
                Assert.Equal(util, file.Path);
                // While alice is logged in, the model names no repository to log on to.
                Assert.Null(model.RepositoryToLogOnTo);

                alice.Logout();
                // After the logout, the model reports the changed file's repository URL as the one
                // to log on to.
                Assert.Equal(file.RepositoryURL, PendingChangesModel.FromCache().RepositoryToLogOnTo);

                // unsetting the sandbox tells the band, which then shows its initial page
                int updates = 0;
                // The counter is subscribed only around the disconnect and removed right after, so
                // it counts that call's updates and does not stay on the shared cache.
                EventHandler<SandboxCacheEventArgs> updated = (sender, e) => updates++;
                SandboxInformatonCache.DefaultInstance.SandboxCacheUpdated += updated;
                FilesystemSandboxUtil.DisconnectSandbox(main);
                SandboxInformatonCache.DefaultInstance.SandboxCacheUpdated -= updated;
                Assert.True(updates > 0 && PendingChangesModel.FromCache().Sandbox == null);
            }
        }
    }
}
