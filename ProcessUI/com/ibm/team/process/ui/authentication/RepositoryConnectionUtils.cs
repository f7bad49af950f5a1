using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.login.internalimpl;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.login;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Logs repository connections in, creates new ones and validates the one a sandbox needs:
    /// the saved credentials are tried first, the login dialog asks when they are missing or refused.
    /// </summary>
    public static class RepositoryConnectionUtils
    {
        /// <summary>
        /// Makes sure the connection to the repository is logged in: a logged-in one is left as it
        /// is, a saved one is logged in, and with none the login dialog creates one for the URI.
        /// </summary>
        public static void ValidateRepositoryConnection(DependencyObject parent, string repositoryURI)
        {
            Validate(parent != null ? parent.Dispatcher : Dispatcher.CurrentDispatcher, parent, repositoryURI);
        }

        public static void ValidateRepositoryConnection(Dispatcher dispatcher, string repositoryURI)
        {
            Validate(dispatcher, null, repositoryURI);
        }

        /// <summary>Asks for a repository URI and credentials, creates the connection and logs it in.</summary>
        /// <returns>the new connection, or null when the user cancelled</returns>
        public static ITeamRepository CreateNewRepositoryConnection(DependencyObject parent)
        {
            return CreateConnection(new LoginDialogPrompt(null, parent), new TeamRepositoryConnectionInfo());
        }

        public static void Login(DependencyObject parent, ITeamRepository repository)
        {
            Login(parent, repository, LoginOptions.DEFAULT_LOGIN_OPTIONS);
        }

        /// <summary>
        /// Logs in: blocking options wait for the login, the others log in in the background;
        /// foreground options let the login dialog ask, the others fail without saved credentials.
        /// </summary>
        public static void Login(DependencyObject parent, ITeamRepository repository, LoginOptions options)
        {
            Login(new LoginHandler(options.Foreground ? new LoginDialogPrompt(null, parent) : null), repository, options.Blocking);
        }

        /// <summary>Logs in, in the background, every saved connection marked to log in automatically.</summary>
        public static void AutologinAll()
        {
            foreach (ITeamRepository repository in TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories())
            {
                if (repository.ConnectionInfo.AutoLogin && !CommonLoginUtils.IsRepoLoggedIn(repository))
                {
                    Login(null, repository, LoginOptions.AUTO_LOGIN_OPTIONS);
                }
            }
        }

        private static void Validate(Dispatcher dispatcher, DependencyObject parent, string repositoryURI)
        {
            if (string.IsNullOrEmpty(repositoryURI))
            {
                return;
            }
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURI);
            if (CommonLoginUtils.IsRepoLoggedIn(repository))
            {
                return;
            }
            LoginDialogPrompt prompt = new LoginDialogPrompt(dispatcher, parent);
            if (repository == null)
            {
                TeamRepositoryConnectionInfo info = new TeamRepositoryConnectionInfo();
                info.RepositoryURI = repositoryURI;
                CreateConnection(prompt, info);
                return;
            }
            Login(new LoginHandler(prompt), repository, true);
        }

        private static ITeamRepository CreateConnection(LoginDialogPrompt prompt, TeamRepositoryConnectionInfo info)
        {
            if (!prompt.Prompt(info, string.Empty))
            {
                return null;
            }
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(info);
            Login(new LoginHandler(prompt), repository, true);
            return repository;
        }

        private static void Login(LoginHandler handler, ITeamRepository repository, bool blocking)
        {
            if (blocking)
            {
                DoLogin(handler, repository);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(state => DoLogin(handler, repository));
            }
        }

        private static void DoLogin(LoginHandler handler, ITeamRepository repository)
        {
            try
            {
                repository.Login(handler);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "RepositoryConnectionUtils: login to " + repository.ConnectionInfo.RepositoryURI + " failed");
                RTCTrace.Exception(e);
            }
        }
    }
}
