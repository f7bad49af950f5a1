using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.events;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.eteam
{
    /// <summary>
    /// A team invitation, as the invited user pastes it (an e-mail body is fine): lines
    /// "teamRepository=&lt;repository URI&gt;", "userId=&lt;user ID&gt;" and one
    /// "projectArea=&lt;name or item ID&gt;" per project area to connect.
    /// Accepting it creates (or reuses) the repository connection, logs it in and connects the project areas.
    /// </summary>
    public class TeamInvitation
    {
        private static readonly Regex ENTRY = new Regex(@"^\s*(teamRepository|userId|projectArea)\s*=\s*(.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);

        public string RepositoryURI { get; private set; }

        public string UserId { get; private set; }

        public List<string> ProjectAreas { get; private set; }

        /// <summary>The connection the invitation was accepted with.</summary>
        public ITeamRepository Repository { get; private set; }

        /// <returns>the invitation, or null when the text names no http(s) repository or no project area</returns>
        public static TeamInvitation Parse(string text)
        {
            TeamInvitation invitation = new TeamInvitation();
            invitation.ProjectAreas = new List<string>();
            foreach (Match entry in ENTRY.Matches(text ?? string.Empty))
            {
                string key = entry.Groups[1].Value.ToLowerInvariant();
                string value = entry.Groups[2].Value;
                if (key == "teamrepository")
                {
                    invitation.RepositoryURI = value;
                }
                else if (key == "userid")
                {
                    invitation.UserId = value;
                }
                else if (value.Length > 0)
                {
                    invitation.ProjectAreas.Add(value);
                }
            }
            Uri uri;
            if (!Uri.TryCreate(invitation.RepositoryURI, UriKind.Absolute, out uri)
                || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                || invitation.ProjectAreas.Count == 0)
            {
                return null;
            }
            return invitation;
        }

        /// <summary>What the page shows for the text: valid, or why not.</summary>
        public static AcceptTeamInvitePageEventArgs Validate(string text, bool finishEnabled)
        {
            if (Parse(text) == null)
            {
                return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.INVALID_INVITATION, ProcessUIResources.InvalidInvitation);
            }
            return new AcceptTeamInvitePageEventArgs(finishEnabled ? AcceptTeamInvitePageErrorID.FINISH_ENABLED : AcceptTeamInvitePageErrorID.EVERYTHING_OKAY, string.Empty);
        }

        /// <summary>
        /// Uses the saved connection to the repository or creates one for the invited user, logs it in
        /// (the handler asks for what the saved credentials lack) and connects the project areas.
        /// </summary>
        /// <returns>EVERYTHING_OKAY, or the error; Repository holds the connection either way</returns>
        public AcceptTeamInvitePageEventArgs Accept(ILoginHandler loginHandler, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessUIResources.AcceptingInvitation, 3);
            try
            {
                ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
                Repository = client.GetTeamRepository(RepositoryURI);
                if (Repository == null)
                {
                    TeamRepositoryConnectionInfo info = new TeamRepositoryConnectionInfo();
                    info.RepositoryURI = RepositoryURI;
                    info.UserName = UserId;
                    Repository = client.CreateNewRepositoryConnection(info);
                }
                if (!CommonLoginUtils.IsRepoLoggedIn(Repository))
                {
                    Repository.Login(loginHandler, new SubProgressMonitor(monitor, 1));
                }
                if (!CommonLoginUtils.IsRepoLoggedIn(Repository))
                {
                    return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.LOGIN_FAILED,
                        string.Format(ProcessUIResources.LoginFailed, RepositoryURI, Repository.ErrorMessage));
                }
                List<ProjectAreaWorkingCopy> all = ProcessClient.DefaultInstance.GetAllProjectAreas(Repository, new SubProgressMonitor(monitor, 1));
                List<ProjectAreaWorkingCopy> invited = new List<ProjectAreaWorkingCopy>();
                foreach (string name in ProjectAreas)
                {
                    ProjectAreaWorkingCopy area = all.Find(a => a.DTO.Name == name || a.DTO.ItemId == name);
                    if (area == null)
                    {
                        return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.UNKNOWN_PROJECT_AREA,
                            string.Format(ProcessUIResources.UnknownProjectArea, RepositoryURI, name));
                    }
                    invited.Add(area);
                }
                ProcessClient.DefaultInstance.ConnectProjectAreas(invited);
                monitor.Worked(1);
                return new AcceptTeamInvitePageEventArgs(AcceptTeamInvitePageErrorID.EVERYTHING_OKAY, string.Empty);
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
