using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.stubs;

// The tests share the client's singletons and preference files, and the stand-ins share one repository id
// (the client logs out an older connection to the same repository when a new one logs in): they run one by one.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace com.ibm.team.tests
{
    /// <summary>
    /// Starts the stand-in server in this process on a free loopback port, with the data files of stubs/data,
    /// and keeps the client's preference files in a temporary folder.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        /// <summary>
        /// Runs once per application domain. The environment variables it sets belong to the whole
        /// process.
        /// </summary>
        static StandIn()
        {
            if (AppDomain.CurrentDomain.GetData("work") != null)
            {
                // a start's domain (StartTests.InDomain) keeps the folder of the run: the variables are the process's
                return;
            }
            string config = Path.Combine(Path.GetTempPath(), "rtc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(config);
            // Both are set so that the client's preference folder lands in the temporary folder
            // whichever variable the platform reads.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("APPDATA", config);
        }

        public StandIn()
        {
            // Port 0 asks the system for a free port. The probe is stopped so the server can bind
            // that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new StandInServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
            Server.Start();
        }

        public StandInServer Server { get; private set; }

        /// <summary>A repository connection to the stand-in for the user, through TeamPlatform, not yet logged in.</summary>
        public ITeamRepository Repository(string userId, string password)
        {
            TeamRepositoryConnectionInfo info = new TeamRepositoryConnectionInfo();
            info.RepositoryURI = Server.Url;
            info.UserName = userId;
            info.Password = password;
            info.Name = "stand-in";
            return TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(info);
        }

        /// <summary>Logs the user in (password "&lt;user&gt;-pw" of stubs/data/repository.json).</summary>
        public ITeamRepository LoggedIn(string userId)
        {
            // Every user's password follows the "<user>-pw" pattern.
            ITeamRepository repository = Repository(userId, userId + "-pw");
            repository.Login(new LoginHandler());
            return repository;
        }

        /// <summary>What the UI hands in: credentials are in the connection info, no retries, errors noted.</summary>
        public class LoginHandler : ILoginHandler
        {
            public int Errors;

            public bool ChallengeUser(ITeamRepository repository)
            {
                // Never prompts; the credentials come only from the connection info.
                return false;
            }

            public bool CheckForLoginRetries(ITeamRepository repository)
            {
                // No retry after a failed login.
                return false;
            }

            public void OnLoginError(ITeamRepository repository)
            {
                Errors++;
            }
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
