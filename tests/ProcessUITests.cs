/*
 * Runs UI-side process flows against the StandIn server: validating a saved repository connection,
 * accepting a team invitation text, and opening web addresses for a project area and a work item.
 * Each test works with a repository held by the platform's shared TeamRepositoryClient. In finally
 * it logs that repository out where it was logged in and removes it, so later tests start clean.
 * The web test also replaces the global web client UI provider with a recorder and sets it back to
 * null afterwards.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.eteam;
using com.ibm.team.process.ui.events;
using com.ibm.team.process.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.login;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.common.login;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.common.web;
using Xunit;

namespace com.ibm.team.tests
{
    public class ProcessUITests
    {
        [Fact]
        public void ValidatingLogsASavedConnectionInAndLeavesALoggedInOneAsItIs()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.Repository("alice", "alice-pw");
                int logins = 0;
                // Counting RepositoryLoggedIn events shows that the second validation does not log
                // in again.
                EventHandler<RepositoryOperationEventArgs> counter = (sender, e) => logins++;
                TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedIn += counter;
                try
                {
                    // The first validation finds the repository by its URL and logs it in with the
                    // user name and password it was created with.
                    RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, standIn.Server.Url);
                    Assert.True(CommonLoginUtils.IsRepoLoggedIn(repository));
                    RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, standIn.Server.Url);
                    Assert.Equal(1, logins);
                }
                finally
                {
                    // Unsubscribing keeps the shared mediator from counting the logins of later
                    // tests.
                    TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedIn -= counter;
                    repository.Logout();
                    TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(repository);
                }
            }
        }

        /// <summary>The user types the password into the login dialog.</summary>
        private class TypedPassword : ILoginPrompt
        {
            public bool Prompt(TeamRepositoryConnectionInfo info, string message)
            {
                // Derives the password from the user name, matching the name-pw form the test
                // accounts use. Returning true accepts the prompt.
                info.Password = info.UserName + "-pw";
                return true;
            }
        }

        [Fact]
        public void AcceptingATeamInvitationConnectsTheRepositoryAndItsProjectAreas()
        {
            using (StandIn standIn = new StandIn())
            {
                // The invitation is free text followed by key=value lines with CRLF breaks.
                // Validate accepts it, while text with no teamRepository line is rejected as
                // INVALID_INVITATION.
                string text = "Bob, join the team:\r\nteamRepository=" + standIn.Server.Url + "\r\nuserId=bob\r\nprojectArea=JUnit Project\r\n";
                Assert.Equal(AcceptTeamInvitePageErrorID.EVERYTHING_OKAY, TeamInvitation.Validate(text, false).id);
                Assert.Equal(AcceptTeamInvitePageErrorID.INVALID_INVITATION, TeamInvitation.Validate("userId=bob\nprojectArea=JUnit Project", false).id);

                TeamInvitation invitation = TeamInvitation.Parse(text);
                // Accept logs bob in, with the password coming from TypedPassword through the
                // LoginHandler, and connects the project area named in the text.
                Assert.Equal(AcceptTeamInvitePageErrorID.EVERYTHING_OKAY, invitation.Accept(new LoginHandler(new TypedPassword()), null).id);
                // The repository is fetched by URL before the checks, so finally can log it out
                // and remove it even when an assertion fails.
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(standIn.Server.Url);
                try
                {
                    Assert.Same(repository, invitation.Repository);
                    Assert.Equal("bob", repository.ConnectionInfo.UserName);
                    Assert.True(CommonLoginUtils.IsRepoLoggedIn(repository));
                    ProjectAreaWorkingCopy junit = ProcessClient.DefaultInstance.GetConnectedProjectAreas(repository).Find(a => a.DTO.Name == "JUnit Project");
                    Assert.NotNull(junit);
                    // JUnit Project is disconnected so that the saved connection does not carry
                    // over into other tests.
                    ProcessClient.DefaultInstance.DisconnectProjectAreas(new System.Collections.Generic.List<ProjectAreaWorkingCopy> { junit });

                    // Bob is already logged in at this point, and this handler gets no prompt. An
                    // unknown project area name yields UNKNOWN_PROJECT_AREA, and the message
                    // includes that name.
                    AcceptTeamInvitePageEventArgs unknown = TeamInvitation.Parse(text.Replace("JUnit Project", "No Such Project")).Accept(new LoginHandler(null), null);
                    Assert.Equal(AcceptTeamInvitePageErrorID.UNKNOWN_PROJECT_AREA, unknown.id);
                    Assert.Contains("No Such Project", unknown.message);
                }
                finally
                {
                    repository.Logout();
                    TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(repository);
                }
            }
        }

        private class RecordingProvider : IWebClientUIProvider
        {
            /// <summary>
            /// Holds the last address passed to either overload; any title or key is ignored.
            /// </summary>
            public string Opened;

            public void OpenWebURL(string webUrl)
            {
                Opened = webUrl;
            }

            public void OpenWebURL(string webUrl, string title, string key)
            {
                Opened = webUrl;
            }
        }

        [Fact]
        public void WebUIAddressesOfProjectAreasAndWorkItemsLieBelowTheRepository()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.Repository("alice", "alice-pw");
                RecordingProvider browser = new RecordingProvider();
                // The provider is global, so Open goes to this recorder until finally sets it back
                // to null.
                WebUIEnvironment.CurrentWebClientUIProvider = browser;
                try
                {
                    ProjectAreaWebUI.Open(new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_ProjArea0000000000000001", Name = "JUnit Project" }));
                    // The project area name is percent-encoded in the path: the space in "JUnit
                    // Project" becomes %20.
                    Assert.Equal(standIn.Server.Url + "web/projects/JUnit%20Project", browser.Opened);
                    // A work item is addressed by its id under resource/itemName, below the same
                    // repository URL.
                    Assert.Equal(standIn.Server.Url + "resource/itemName/com.ibm.team.workitem.WorkItem/42", WorkItemWebUrl.GetViewWorkItemWebUrl("42", repository).WebURL.AbsoluteUri);
                }
                finally
                {
                    WebUIEnvironment.CurrentWebClientUIProvider = null;
                    TeamPlatform.GetTeamRepositoryClient().RemoveTeamRepository(repository);
                }
            }
        }
    }
}
