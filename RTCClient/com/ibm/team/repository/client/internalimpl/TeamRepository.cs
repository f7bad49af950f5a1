/*
 * Represents one repository connection and drives its login state. The usual path runs INITIAL,
 * then AUTHENTICATING, then ADAPTER_AUTHENTICATED, then AUTHENTICATED, with LOGGED_OUT on failure
 * and ErrorState recording why. Login and ReAuthenticate serialize on operationLock and call
 * _Login. _Login retries internalLogin and maps each exception type to an error state, a mediator
 * event and a login-handler callback. internalLogin asks the login handler for credentials when
 * none are stored and then calls the repository client proxy. Logout ends leases, notifies
 * listeners around the proxy logout, and may clear the stored password.
 */
using System;
using System.Diagnostics;

using com.ibm.team.foundation.core.locking;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.client.resources;

namespace com.ibm.team.repository.client.internalimpl
{
    class TeamRepository : ITeamRepository
    {
        /// <summary>
        /// Gives the number of internalLogin attempts in each pass of _Login on a first login;
        /// re-authentication gets one attempt.
        /// </summary>
        private const int LOGIN_RETRIES = 3;

        /// <summary>
        /// Uuid to be used if the server is renamed.
        /// </summary>
        public static String       UNKNOWN_UUID = "unknown";
        /// <summary>
        /// The RepositoryId setter refuses this value, so it can only be stored by writing the
        /// field directly, as InvalidateRepository does.
        /// </summary>
        public static String       RENAMED_UUID = "renamed";

        private String              repositoryId          = null;
        private TeamRepositoryConnectionInfo connectionInfo;
        private ServerInformation serverInfo = new ServerInformation();
        /// <summary>
        /// This is true when user name and password were both non-null at the last check. While it
        /// is true, internalLogin skips ChallengeUser. Some login failures reset it so that the
        /// next attempt prompts again.
        /// </summary>
        private bool userCredentialsProvided = false;
        private String uuID;
        /// <summary>
        /// State and ErrorState are volatile so unlocked reads, such as Logout's early check and
        /// the property getters, see writes made on other threads.
        /// </summary>
        private volatile TeamRepositoryState      state                = TeamRepositoryState.INITIAL;
        private volatile TeamRepositoryErrorState errorState           = TeamRepositoryErrorState.NONE;
        private String             errorMessage         = null;

        private RepositoryClientProxy repositoryService = RepositoryClientProxy.DefaultInstance;
        /// <summary>
        /// Guards Login, ReAuthenticate and the body of Logout; it is only taken through TimedLock.
        /// </summary>
        private object operationLock = new object();
        private TeamRepositoryEventMediator mediator = (TeamRepositoryEventMediator) TeamPlatform.GetTeamRepositoryEventMediator();
        private IProxyAuthenticationHandler proxyAuthHandler;

        /// <summary>
        /// Connection info built here holds only the URI, so no credentials are provided and the
        /// first login challenges the user.
        /// </summary>
        internal TeamRepository(String repositoryURI)
        {
            connectionInfo = new TeamRepositoryConnectionInfo();
            connectionInfo.RepositoryURI = repositoryURI;
            userCredentialsProvided = false;
            State = TeamRepositoryState.INITIAL;
            ErrorState = TeamRepositoryErrorState.NONE;
            ErrorMessage = String.Empty;
            ServerInfo = new ServerInformation();
        }

        /// <summary>
        /// repositoryId is set through the field and not the property, so no RepositoryIdChanged
        /// event is raised and placeholder values are not filtered.
        /// </summary>
        internal TeamRepository(String uuid, TeamRepositoryConnectionInfo connectionInfo)
            :this(connectionInfo)
        {
            repositoryId = uuid;
        }
        internal TeamRepository(TeamRepositoryConnectionInfo connectionInfo)
        {
            this.ConnectionInfo = connectionInfo;
            
            // Credentials count as provided when both values are non-null; empty strings still
            // count.
            if (ConnectionInfo.UserName != null && ConnectionInfo.Password != null)
            {
                userCredentialsProvided = true;
            }
            State          = TeamRepositoryState.INITIAL;
            ErrorState     = TeamRepositoryErrorState.NONE;
            ErrorMessage   = String.Empty;
            ServerInfo = new ServerInformation();
        }


        #region ITeamRepository Members

        public void Login(ILoginHandler loginHandler)
        {
            Login(loginHandler, null);
        }

        public void Login(ILoginHandler loginHandler, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.LOGIN, 100);

            try
            {
                while (true)
                {
                    // When HasLock is false, nothing inside runs and the while loop tries again,
                    // so Login does not return until it has held the lock once.
                    using (TimedLock<object> lck = new TimedLock<object>(operationLock, 5000))
                    {
                        if (lck.HasLock)
                        {
                            // A repeated Login on a healthy session returns without events; the
                            // finally block still reports work and calls Done.
                            if (State == TeamRepositoryState.AUTHENTICATED && ErrorState == TeamRepositoryErrorState.NONE)
                            {
                                /* Already logged in no need to do anything.  */
                                return;
                            }

                            bool reAuthenticateFlag = false;
                            _Login(loginHandler, reAuthenticateFlag, monitor);

                            if (State == TeamRepositoryState.ADAPTER_AUTHENTICATED &&
                                ErrorState == TeamRepositoryErrorState.NONE)
                            {
                                // Phase-1 listeners get 90 of the 100 units and run only after an
                                // adapter-level success. ErrorState is read again afterwards, so a
                                // listener that sets an error stops promotion to AUTHENTICATED.
                                mediator.OnRepositoryLoginPhase1(this, new SubProgressMonitor(monitor, 90));
                            }

                            if (ErrorState == TeamRepositoryErrorState.NONE && State == TeamRepositoryState.ADAPTER_AUTHENTICATED)
                            {
                                State = TeamRepositoryState.AUTHENTICATED;
                            }
                            else
                            {
                                // Every other outcome ends as LOGGED_OUT. That includes State left
                                // at AUTHENTICATING because the user declined the credential
                                // challenge.
                                State = TeamRepositoryState.LOGGED_OUT;
                            }

                            if (State == TeamRepositoryState.AUTHENTICATED && ErrorState == TeamRepositoryErrorState.NONE)
                            {
                                mediator.OnRepositoryLogin(this);
                            }
                            else
                            {
                                mediator.OnRepositoryLoginError(this);
                            }
                            return;
                        }
                    }
                }
            }
            finally
            {
                // This runs on every exit, including the early already-logged-in return.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        public void ReAuthenticate()
        {

            while (true)
            {
                // Like Login, this keeps trying the lock until HasLock is true, and each path then
                // leaves through break.
                using (TimedLock<object> lck = new TimedLock<object>(operationLock, 5000))
                {
                    if (lck.HasLock)
                    {
                        ILoginHandler loginHandler;
                        if ((ConnectionInfo.UserName != null) && (ConnectionInfo.Password != null))
                        {
                            // DefaultLoginHandler approves any challenge without prompting and
                            // declines connection retries, so re-authentication relies only on the
                            // stored credentials.
                            loginHandler = new DefaultLoginHandler();
                        } else {
                            /* User name and password are not available thus just fail the request.  */
                            ErrorState = TeamRepositoryErrorState.LOGIN_FAILED;
                            ErrorMessage = String.Format(RepositoryClientResources.INVALID_LOGIN_PASSWORD, connectionInfo.RepositoryURI);
                            Logout();
                            break;
                        }

                        bool reAuthenticateFlag = true;
                        // With the flag set, _Login skips the already-authenticated shortcut and
                        // the logging-in event, and makes a single attempt.
                        _Login(loginHandler, reAuthenticateFlag, null);

                        // Unlike Login, success here neither runs phase-1 listeners nor raises
                        // OnRepositoryLogin; it only restores AUTHENTICATED.
                        if (State != TeamRepositoryState.ADAPTER_AUTHENTICATED || ErrorState != TeamRepositoryErrorState.NONE)
                        {
                            ErrorState = TeamRepositoryErrorState.LOGIN_FAILED;
                            Logout();
                        }
                        else
                        {
                            State = TeamRepositoryState.AUTHENTICATED;
                        }
                        break;
                    }
                }
            }
        }

        public void _Login(ILoginHandler loginHandler, bool reAuthenticateFlag, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.LOGIN, 5);

            try
            {
                monitor.Worked(1);

                // The flag is recomputed on each call, so credentials placed on ConnectionInfo
                // after construction are picked up.
                if (ConnectionInfo.UserName != null && ConnectionInfo.Password != null)
                {
                    userCredentialsProvided = true;
                }
                else
                {
                    userCredentialsProvided = false;
                }

                if (!reAuthenticateFlag && State == TeamRepositoryState.AUTHENTICATED && ErrorState == TeamRepositoryErrorState.NONE)
                {
                    /* Already logged in no need to do anything.  */
                    return;
                }

                State = TeamRepositoryState.AUTHENTICATING;

                if (!reAuthenticateFlag)
                {
                    // Listeners run before any attempt and may change ConnectionInfo or
                    // ErrorState; the proxy check below reads the state they leave.
                    mediator.OnRepositoryLoggingIn(this);

                    /* If the above callback had set the proxy credentails try rechallening the request once.  */
                    if (ErrorState == TeamRepositoryErrorState.PROXY_AUTHENTICATION_FAILED && proxyAuthHandler != null)
                    {
                        proxyAuthHandler.ChallengeNetworkUser(this);
                    }


                    // The error is cleared only on a first login, and only after the proxy
                    // re-challenge has read it, so an error from an earlier session cannot end the
                    // attempts early.
                    ErrorState = TeamRepositoryErrorState.NONE;
                }
                bool loop = true;
                // A first login makes 3 attempts per pass and re-authentication makes 1. Because
                // retry counts from 1, retry == repeat marks the last attempt.
                int repeat = LOGIN_RETRIES;
                if (reAuthenticateFlag)
                {
                    repeat = 1;
                }
                // A further pass happens only when the last attempt's internalLogin returned true.
                // The top check of the next pass then ends the loop once State is
                // ADAPTER_AUTHENTICATED with no error.
                while (loop)
                {
                    for (int retry = 1; retry <= repeat; retry++)
                    {
                        // This check is how success is detected, because a successful attempt does
                        // not break by itself.
                        if (State == TeamRepositoryState.ADAPTER_AUTHENTICATED && ErrorState == TeamRepositoryErrorState.NONE)
                        {
                            // already succeeded.
                            loop = false;
                            break;
                        }

                        try
                        {

                            /* If the above callback had set the proxy credentails try rechallening the request once.  */
                            if (ErrorState == TeamRepositoryErrorState.PROXY_AUTHENTICATION_FAILED && proxyAuthHandler != null)
                            {
                                proxyAuthHandler.ChallengeNetworkUser(this);
                            }
                            bool loginOK = this.internalLogin(loginHandler, new SubProgressMonitor(monitor, 1));

                            // False means the handler declined to supply credentials, so attempts
                            // stop with no error event or OnLoginError call.
                            if (!loginOK)
                            {
                                loop = false;
                                break;
                            }
                        }
                        catch(ServerRenamedException) {
                            /* Login failed as the server has been renamed.  */
                            loop = false;
                            ErrorMessage = ServerInfo.ServerRenamedMessage;
                            if(string.IsNullOrEmpty(ErrorMessage)) {
                                // This should never be null.  It is always set the the repository server if the Exception is ServerRenameException
                                ErrorMessage = RepositoryCommonMessages.ServerRenameDetailedMessage;
                            }
                            // The loop is left immediately on a rename, without OnLoginError and
                            // without further retries.
                            mediator.RaiseServerRenamedError(this);

                            break;
                        }
                        catch (ProxyAuthenticationRequiredException pare)
                        {
                            RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, "Proxy authentication failed " + pare);
                            // Setting this error makes the next attempt call ChallengeNetworkUser
                            // before logging in again. Only the last failed attempt notifies
                            // listeners and the handler.
                            ErrorState = TeamRepositoryErrorState.PROXY_AUTHENTICATION_FAILED;
                            if (retry == repeat)
                            {
                                if (!reAuthenticateFlag)
                                {
                                    mediator.OnRepositoryLoginError(this);
                                }
                                loop = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                        catch (AuthenticationFailedException)
                        {
                            // Clearing the flag makes the next attempt ask the login handler for
                            // credentials again.
                            userCredentialsProvided = false;
                            if (retry == repeat)
                            {
                                /* The maximum number to retries have been reached.  */
                                if (!ConnectionInfo.SavePassword)
                                {
                                    ConnectionInfo.Password = null;
                                }
                                if (!reAuthenticateFlag)
                                {
                                    mediator.OnRepositoryLoginError(this);
                                }
                                loop = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                        catch (RepositoryConnectionException e)
                        {
                            // For example, with SavePassword false a connection failure on attempt
                            // 1 clears the flag, and attempt 2 prompts. With SavePassword true,
                            // the handler decides whether to continue, and a refusal ends without
                            // OnLoginError.
                            if (ConnectionInfo.SavePassword == false)
                            {
                                // do not retry if the password was not saved. 
                                // this means we need to re-prompt the user.
                                userCredentialsProvided = false;
                            }
                            else
                            {
                                bool retryLogin = loginHandler.CheckForLoginRetries(this);
                                if (!retryLogin)
                                {
                                    if (!reAuthenticateFlag)
                                    {
                                        mediator.OnRepositoryLoginError(this);
                                    }
                                    loop = false;
                                    break;
                                }
                            }
                            if (retry == repeat)
                            {
                                /* The maximum number to retries have been reached.  */
                                if (!reAuthenticateFlag)
                                {
                                    mediator.OnRepositoryLoginError(this);
                                }
                                loop = false;
                                loginHandler.OnLoginError(this);
                            }
                        }
                    }
                }
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns true once the proxy login returns without throwing; its exceptions reach
        /// _Login's catch blocks. Returns false only when no credentials are held and ChallengeUser
        /// declines.
        /// </summary>
        private bool internalLogin(ILoginHandler loginHandler, IProgressMonitor monitor)
            {
            monitor = ProgressMonitorUtil.BeginWork(monitor, RepositoryClientResources.LOGIN, 12);

            try
            {
                monitor.Worked(1);

                Boolean doLogin = false;
                if (userCredentialsProvided == false)
                {
                    // ask for the credentials
                    if (loginHandler.ChallengeUser(this))
                    {
                        doLogin = true;
                    }
                }

                if (userCredentialsProvided || doLogin)
                {
                    repositoryService.Login(this, monitor);
                    return true;
                }

                return false;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler)
        {
            this.proxyAuthHandler = proxyAuthHandler;
        }

        public void Logout()
        {
            // This unlocked check relies on the volatile state field and lets a repeated Logout
            // skip the lock.
            if (this.State == TeamRepositoryState.LOGGED_OUT)
            {
                return;
            }

            // Unlike Login, there is a single lock attempt here; if HasLock is false, Logout
            // returns with nothing changed.
            using (TimedLock<object> lck = new TimedLock<object>(operationLock, 5000))
            {
                if (lck.HasLock)
                {
                    if (State == TeamRepositoryState.AUTHENTICATED &&
                        ErrorState == TeamRepositoryErrorState.NONE)
                    {
                        try
                        {
                            // Leases are ended only from a healthy authenticated session, and a
                            // failure is traced at Warning so the logout still goes ahead.
                            TeamRepositoryClient.DefaultInstance.TerminateLeases(this);
                        }
                        catch (Exception e)
                        {
                            RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, "Error Terminating Leases " + e);
                        }
                    }
                    // LOGGING_OUT is set before the about-to-logout event, so listeners see it
                    // while the session is still open. ContributorClient drops its stored
                    // contributor at this point.
                    State = TeamRepositoryState.LOGGING_OUT;
                    mediator.OnRepositoryAboutToLogout(this);
                    repositoryService.Logout(this);
                    State = TeamRepositoryState.LOGGED_OUT;
                    // The password is kept when either SavePassword or AutoLogin is set.
                    if (!ConnectionInfo.SavePassword && !ConnectionInfo.AutoLogin)
                    {
                        ConnectionInfo.Password = null;
                    }
                    mediator.OnRepositoryLogout(this);
                }
            }
        }

        public void InvalidateRepository()
        {
            // The field is written directly because the RepositoryId setter rejects RENAMED_UUID;
            // no change event is raised and State is left as it is.
            this.ErrorState = TeamRepositoryErrorState.SERVER_RENAMED;
            this.ErrorMessage = RepositoryClientResources.REPOSITORY_RENAMED;
            this.repositoryId = RENAMED_UUID;
        }

        public bool IsARenamedRepository()
        {
            if (String.Equals(this.RepositoryId, RENAMED_UUID))
            {
                return true;
            }
            return false;
        }

        public void CancelLogin()
        {
            // This sets LOGGED_OUT without taking the lock or calling the proxy logout.
            State = TeamRepositoryState.LOGGED_OUT;
            mediator.OnRepositoryLoginCanceled(this);
        }

        public TeamRepositoryState State
        {
            get { return state; }
            set { state = value; }
        }

        public TeamRepositoryErrorState ErrorState
        {
            get { return this.errorState; }
            set { this.errorState = value; }
        }

        public String ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public String RepositoryId
        {
            get { return repositoryId; }
            set 
            {
                // The setter ignores null, empty and unchanged values and both placeholders. For
                // example, setting "unknown" keeps the old id and raises no event.
                if (!String.Equals(repositoryId, value) && !String.IsNullOrEmpty(value) && !String.Equals(UNKNOWN_UUID, value) && !String.Equals(RENAMED_UUID, value))
                {
                    repositoryId = value;
                    TeamRepositoryEventMediator.DefaultInstance.OnRepositoryIdChanged(this);
                }
            }
        }

        public TeamRepositoryConnectionInfo ConnectionInfo
        {
            get { return connectionInfo; }
            set { connectionInfo = value; }
        }

        public ServerInformation ServerInfo
        {
            get { return serverInfo; }
            set { serverInfo = value; }
        }
        #endregion

        /// <summary>
        /// Approves every challenge without changing credentials, declines retries after connection
        /// errors, and ignores login errors.
        /// </summary>
        class DefaultLoginHandler : ILoginHandler
        {
            public bool ChallengeUser(ITeamRepository repository)
            {
                return true;
            }

            public bool CheckForLoginRetries(ITeamRepository repository)
            {
                return false;
            }

            public void OnLoginError(ITeamRepository repository)
            {
            }
        }


    }
}
