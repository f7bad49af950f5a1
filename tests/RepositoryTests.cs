/*
 * Exercises repository login, logout and saved connections through xUnit facts, each wrapping a
 * StandIn in a using block so it is disposed when the fact ends, even after a failed assertion.
 * Repositories come from the StandIn, either already logged in or holding given credentials. The
 * second fact replaces the server's form-login handling with its own route. The third writes
 * connection properties through the platform client, then reads them back with fresh
 * TeamRepositoryClient instances over the same preference file.
 */
using System;
using System.IO;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.stubs;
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
                // Logout must still reach LOGGED_OUT when the lease termination is refused.
                Assert.Equal(TeamRepositoryState.LOGGED_OUT, repository.State);

                // a service call after the logout fails as the callers expect, through the REST proxy
                Assert.Throws<AuthenticationRequiredException>(() => ProcessClient.DefaultInstance.GetAllProjectAreas(repository, null));
            }
        }

        [Fact]
        public void WrongPasswordTwiceThenRightLogsIn()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.Repository("bob", "wrong");
                StandIn.LoginHandler handler = new StandIn.LoginHandler();

                // Two rounds show that a failed login can be repeated with the same handler and
                // reports the same failure each time.
                for (int i = 0; i < 2; i++)
                {
                    repository.Login(handler);

                    Assert.Equal(TeamRepositoryErrorState.LOGIN_FAILED, repository.ErrorState);
                    Assert.False(string.IsNullOrEmpty(repository.ErrorMessage));
                    Assert.NotEqual(TeamRepositoryState.AUTHENTICATED, repository.State);
                    // A failed login leaves no current contributor, so the lookup returns null
                    // rather than a stale one.
                    Assert.Null(TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository));
                }

                // each failed login closed its response: the third does not wait for a free connection;
                // the server answers its form with an authenticate challenge, and gets the form sent again
                bool challenged = false;
                string sentForm = null;
                // The captured flag makes this route answer two ways: the first form post gets a
                // 401 with a Form challenge header and an exception type name, and the resent post
                // records the user name and password and gets a JSESSIONID cookie from NewSession
                // with an empty body.
                standIn.Server.Route("j_security_check", r =>
                {
                    if (!challenged)
                    {
                        challenged = true;
                        r.Response.AddHeader("WWW-Authenticate", "Form realm=\"jazz\"");
                        throw new ServerError(401, "Authentication required", "com.ibm.team.repository.common.AuthenticationRequiredException");
                    }
                    sentForm = r.Get("j_username") + ":" + r.Get("j_password");
                    r.Response.AppendCookie(new System.Net.Cookie("JSESSIONID", standIn.Server.NewSession(r.Get("j_username")), "/"));
                    return "";
                });
                // The password changes before the third login, so the expected form is the user
                // name and this new password, joined by a colon.
                repository.ConnectionInfo.Password = "bob-pw";
                repository.Login(handler);
                Assert.Equal("bob:bob-pw", sentForm);
                Assert.Equal(TeamRepositoryState.AUTHENTICATED, repository.State);
            }
        }

        [Fact]
        public void NewClientReadsSavedConnection()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.Repository("carol", "carol-pw");
                // A client built on this path reads only the file, so a value it returns proves
                // the connection was written to disk, not only held in memory.
                string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IBM", "RTC", "repository.prefs");
                TeamRepositoryConnectionInfo info = new TeamRepositoryConnectionInfo();
                info.RepositoryURI = standIn.Server.Url;
                info.UserName = "carol";
                info.Password = "carol-pw";
                info.Name = "stand-in";
                info.SavePassword = true;
                TeamPlatform.GetTeamRepositoryClient().ChangeTeamRepositoryProperties(repository, info);
                Assert.Equal("carol-pw", new TeamRepositoryClient(prefs).GetTeamRepository(standIn.Server.Url).ConnectionInfo.Password);

                // a password saved before is no longer kept once saving it is turned off
                info.SavePassword = false;
                TeamPlatform.GetTeamRepositoryClient().ChangeTeamRepositoryProperties(repository, info);
                ITeamRepository read = new TeamRepositoryClient(prefs).GetTeamRepository(standIn.Server.Url);

                Assert.Equal("carol", read.ConnectionInfo.UserName);
                Assert.Equal("stand-in", read.ConnectionInfo.Name);
                // The raw password entry under the repository node, keyed by the server URL, is
                // read straight from the file: null shows the earlier saved value was removed, not
                // just hidden from the client.
                Assert.Null(UserPreferences.GetCurrentPreferences(prefs).GetPreferences("repository", standIn.Server.Url).Get("password"));
            }
        }
    }
}
