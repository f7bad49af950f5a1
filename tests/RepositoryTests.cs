using System;
using System.IO;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using Xunit;

namespace com.ibm.team.tests
{
    public class RepositoryTests
    {
        [Fact]
        public void LogsInAndOut()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.LoggedIn("alice");

                Assert.Equal(TeamRepositoryErrorState.NONE, repository.ErrorState);
                Assert.Equal(TeamRepositoryState.AUTHENTICATED, repository.State);
                Assert.Equal("_RepoUUID0000000000000001", repository.RepositoryId);
                Assert.Equal("7.0.2", repository.ServerInfo.Version);
                Assert.Equal("Alice Adams", TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).Name);

                // the licence service refuses to terminate the lease; the logout goes on
                repository.Logout();
                Assert.Equal(TeamRepositoryState.LOGGED_OUT, repository.State);
            }
        }

        [Fact]
        public void WrongPasswordFailsOnce()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.Repository("bob", "wrong");
                StandIn.LoginHandler handler = new StandIn.LoginHandler();

                repository.Login(handler);

                Assert.Equal(TeamRepositoryErrorState.LOGIN_FAILED, repository.ErrorState);
                Assert.False(string.IsNullOrEmpty(repository.ErrorMessage));
                Assert.NotEqual(TeamRepositoryState.AUTHENTICATED, repository.State);
                Assert.Null(TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository));
            }
        }

        [Fact]
        public void NewClientReadsSavedConnection()
        {
            using (StandIn standIn = new StandIn())
            {
                standIn.Repository("carol", "carol-pw");
                string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IBM", "RTC", "repository.prefs");

                ITeamRepository read = new TeamRepositoryClient(prefs).GetTeamRepository(standIn.Server.Url);

                Assert.Equal("carol", read.ConnectionInfo.UserName);
                Assert.Equal("stand-in", read.ConnectionInfo.Name);
            }
        }
    }
}
