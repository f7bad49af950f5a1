using System;
using System.Diagnostics;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.login;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.client.login
{
    /// <summary>
    /// The handler the UI logs in with: the repository first tries the saved credentials of its
    /// connection; when there are none or the server refused them, the prompt asks the user
    /// (no prompt: the login fails, as the automatic login at start does).
    /// </summary>
    public class LoginHandler : ILoginHandler
    {
        private readonly ILoginPrompt prompt;

        public LoginHandler(ILoginPrompt prompt)
        {
            this.prompt = prompt;
        }

        public bool ChallengeUser(ITeamRepository repository)
        {
            if (prompt == null)
            {
                return false;
            }
            TeamRepositoryConnectionInfo entered = new TeamRepositoryConnectionInfo(repository.ConnectionInfo);
            if (!prompt.Prompt(entered, repository.ErrorMessage))
            {
                return false;
            }
            TeamRepositoryConnectionInfo info = repository.ConnectionInfo;
            info.UserName = entered.UserName;
            info.Password = entered.Password;
            info.SavePassword = entered.SavePassword;
            info.AutoLogin = entered.AutoLogin;
            return true;
        }

        public bool CheckForLoginRetries(ITeamRepository repository)
        {
            return false;
        }

        public void OnLoginError(ITeamRepository repository)
        {
            RTCTrace.Msg(TraceLevel.Warning, "LoginHandler: login to " + repository.ConnectionInfo.RepositoryURI + " failed: " + repository.ErrorMessage);
        }
    }
}
