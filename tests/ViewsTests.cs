using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.explorer.repositoryconnections;
using Xunit;

namespace com.ibm.team.tests
{
    /// <summary>
    /// The Repository Connections view: the tree its page shows and the login when it opens.
    /// The page and its menus are WPF (built, not run here); the tree items are not.
    /// </summary>
    public class ViewsTests
    {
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
                ProjectAreaWorkingCopy junit = ProcessClient.DefaultInstance.GetAllProjectAreas(alice, null).Single(a => a.DTO.Name == "JUnit Project");
                ProcessClient.DefaultInstance.ConnectProjectAreas(new List<ProjectAreaWorkingCopy> { junit });
                try
                {
                    TreeItems items = NewProvider().GetItems();
                    TreeItem repositories = items[0], projectAreas = items[1];
                    TATreeItem item = (TATreeItem) repositories.FindSubItem(alice);
                    Assert.Equal(TATreeItemType.repo, item.Type);
                    Assert.Equal(LoggedInImage, item.Image);
                    Assert.Equal("JUnit Project [stand-in]", projectAreas.FindSubItem(junit).Name);

                    alice.Logout();
                    Assert.NotEqual(LoggedInImage, item.Image);
                    alice.ConnectionInfo.Password = "alice-pw";
                    alice.Login(new StandIn.LoginHandler());
                    Assert.Equal(LoggedInImage, item.Image);

                    ITeamRepository bob = other.Repository("bob", "bob-pw");
                    Assert.NotNull(repositories.FindSubItem(bob));
                    TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(bob);
                    Assert.Null(repositories.FindSubItem(bob));
                    ProcessClient.DefaultInstance.DisconnectProjectAreas(new List<ProjectAreaWorkingCopy> { junit });
                    Assert.Null(projectAreas.FindSubItem(junit));
                }
                finally
                {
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
                auto.ConnectionInfo.AutoLogin = true;
                ITeamRepository manual = other.Repository("bob", "bob-pw");
                try
                {
                    // the first use of the handler (once a process, as the view opens) logs in, in the background
                    RepositoryAutoLoginHandler handler = RepositoryAutoLoginHandler.DefaultInstance;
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
    }
}
