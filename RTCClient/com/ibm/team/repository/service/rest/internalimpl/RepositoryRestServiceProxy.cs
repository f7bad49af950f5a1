/*
 * Process-wide singleton that logs a client into a repository and keeps one HTTP session and one
 * ServiceInterfaceManager for each repository. Login reuses a cached session or creates one with
 * InitializeJazzSession. If required, it posts the credentials, then reads the repository id and
 * stores the session. It then fetches server information to detect a renamed server. The managers
 * get their cookies through ProvideCookieContainer, which reads the stored session. For that
 * reason, modeled REST calls only work between a successful Login and Logout. Error and state
 * fields on the repository are updated before each failure is rethrown.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using System.Net;
using System.IO.Compression;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using IRepositoryRemoteService = com.ibm.team.repository.service.IRepositoryRemoteService;
using SRepositoryRemoteService = com.ibm.team.repository.service.SRepositoryRemoteService;
using RepositoryHttpSession = com.ibm.team.repository.service.transport.http.RepositoryHttpSession;
using RequestParameter = com.ibm.team.repository.service.transport.http.RequestParameter;
using ResponseFormat = com.ibm.team.repository.service.transport.http.ResponseFormat;
using ServerResponse = com.ibm.team.repository.service.transport.http.ServerResponse;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class RepositoryRestServiceProxy : IRepositoryRemoteService, SRepositoryRemoteService, IRestTransportService, SRestTransportService
    {
        /// <summary>
        /// Relative request paths and form field names used during login and repository
        /// identification.
        /// </summary>
        private static class RequestData
        {
            internal static String INITIALIZE = "secure/service/com.ibm.team.repository.service.internal.webuiInitializer.IWebUIInitializerRestService/initializationData?";
            internal static String AUTHENTICATE = "j_security_check?";
            internal static String USER_NAME_PARAM = "j_username";
            internal static String PASSWORD_PARAM = "j_password";
            internal static String GETUUID = "repo/repositoryId";
        }

        /// <summary>
        /// Authenticated session per repository. Login writes it and Logout removes it. All access
        /// is locked on the dictionary itself.
        /// </summary>
        private Dictionary<ITeamRepository, RepositoryHttpSession> repositorySessions;
        /// <summary>
        /// Lazily created manager per repository. Logout leaves it in place, but it cannot fetch
        /// cookies again until a new session is stored.
        /// </summary>
        private Dictionary<ITeamRepository, ServiceInterfaceManager> serviceInterfaceManagers;


        private static RepositoryRestServiceProxy instance;

        private RepositoryRestServiceProxy(){
            repositorySessions = new Dictionary<ITeamRepository,RepositoryHttpSession>();
            serviceInterfaceManagers = new Dictionary<ITeamRepository,ServiceInterfaceManager>();
        }
        static RepositoryRestServiceProxy()
        {
            instance = new RepositoryRestServiceProxy();
        }

        public static RepositoryRestServiceProxy DefaultInstance
        {
            get { return instance; }
        }

 
 
        /// <summary>
        /// Returns the cached session. When there is none, it resets the repository to
        /// UNINITIALIZED with no error and throws AuthenticationRequiredException.
        /// </summary>
        public RepositoryHttpSession GetCurrentSessionForRepository(ITeamRepository repository)
        {
            bool bGotValue = false;
            RepositoryHttpSession cachedEntry;
            lock (repositorySessions)
            {
                bGotValue = repositorySessions.TryGetValue(repository, out cachedEntry);
            }
            if (bGotValue)
            {
                return cachedEntry;
            } else {
                repository.ErrorState = TeamRepositoryErrorState.NONE;
                repository.ErrorMessage = string.Empty;
                repository.State = TeamRepositoryState.UNINITIALIZED;
                throw new AuthenticationRequiredException(repository);
            }
        }


        /// <summary>
        /// Creates and caches a manager on first request under the lock, so concurrent callers for
        /// the same repository share a single instance.
        /// </summary>
        public ServiceInterfaceManager GetServiceInterfaceManagerForRepository(ITeamRepository repository)
        {
            lock (serviceInterfaceManagers)
            {
                if (serviceInterfaceManagers.ContainsKey(repository))
                    return serviceInterfaceManagers[repository];

                // The manager receives ProvideCookieContainer as a callback, so every request it
                // makes reads the current session's cookies.
                ServiceInterfaceManager newService = new ServiceInterfaceManager(repository, new RepositoryRestInvocationProxy.AcquireCookieContainer(ProvideCookieContainer));

                serviceInterfaceManagers[repository] = newService;

                return newService;
            }
        }

        /// <summary>
        /// Supplies the session's CookieContainer for modeled REST calls. The repository must be
        /// AUTHENTICATED or AUTHENTICATING and must have a stored session, otherwise
        /// AuthenticationRequiredException is thrown.
        /// </summary>
        private CookieContainer ProvideCookieContainer(ITeamRepository repository)
        {
			if (repository.State != TeamRepositoryState.AUTHENTICATED && repository.State != TeamRepositoryState.AUTHENTICATING) {
				throw new AuthenticationRequiredException(repository);
			}
            RepositoryHttpSession jazzSession;
            lock (repositorySessions)
            {
                repositorySessions.TryGetValue(repository, out jazzSession);
            }
            if (jazzSession == null)
            {
                /* not yet connected, guess we'll need to first */
                throw new AuthenticationRequiredException(repository);
            }

            // CC contains all the cookies from Repository session plus
            // anything needed to execute the web operation; Can not use a connection
            // specific container because it does not support authentication to proxies.
            return jazzSession.CC;
        }

        /// <summary>
        /// Work is split into 15 units: 2 for session initialization, 8 for the credential post and
        /// 2 for server information.
        /// </summary>
        public void Login(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, resources.RepositoryServiceResources.LoggingIn, 15);
            try
            {
                RepositoryHttpSession session = null;
                bool repositoryIsConnected = false;
                try
                {
                    // A cached session is reused only while ErrorState is NONE. When a
                    // RepositoryConnectionException is raised during the lookup, it is swallowed
                    // here, and repositoryIsConnected stays false so a fresh session is built
                    // below.
                    if (repository.ErrorState == TeamRepositoryErrorState.NONE)
                    { /* if there's a previous error, don't attempt this bit again and again. User will possibly need to logout */
                        session = GetCurrentSessionForRepository(repository);
                        repositoryIsConnected = true;
                    }
                }
                catch (RepositoryConnectionException)
                {
                    /* ok if we get this one, we'll flag to go ahead and attempt to get things going */
                }

                ServerResponse response = null;
                bool doSecurityCheck;
                /* Engage the adapter */
                try
                {

                    // A reused session always re-posts credentials. A new session posts them only
                    // when the initializer response reported AuthRequired.
                    doSecurityCheck = true;
                    if (!repositoryIsConnected)
                    {
                        session = InitializeJazzSession(repository, out doSecurityCheck, new SubProgressMonitor(monitor, 2));
                    }
                    if (doSecurityCheck)
                    {
                        string uri = RepositoryRestServiceProxy.RequestData.AUTHENTICATE;

                        RequestParameter[] reqParams = new RequestParameter[2];
                        reqParams[0] = new RequestParameter(RepositoryRestServiceProxy.RequestData.USER_NAME_PARAM, repository.ConnectionInfo.UserName);
                        reqParams[1] = new RequestParameter(RepositoryRestServiceProxy.RequestData.PASSWORD_PARAM, repository.ConnectionInfo.Password);
                        // ConnectionTimeout is in seconds. For example, a value of 30 gives a
                        // 30000 ms timeout for the credential post.
                        int timeoutMSec = repository.ConnectionInfo.ConnectionTimeout * 1000;
                        response = session.SendPostRequest(repository, uri, reqParams, timeoutMSec, ResponseFormat.TEXT, new SubProgressMonitor(monitor, 8));
                    }
                }
                catch (ProxyAuthenticationRequiredException auth)
                {
                    repository.ErrorState = TeamRepositoryErrorState.PROXY_AUTHENTICATION_FAILED;
                    repository.ErrorMessage = auth.Message;
                    repository.State = TeamRepositoryState.UNINITIALIZED;
                    throw auth;
                }
                catch (AuthenticationFailedException authex)
                {
                    repository.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_FAILED;
                    repository.ErrorMessage = authex.Message;
                    repository.State = TeamRepositoryState.UNINITIALIZED;
                    throw authex;
                }
                catch (RepositoryConnectionException connex)
                {
                    repository.ErrorState = TeamRepositoryErrorState.NO_CONNECTION;
                    repository.State = TeamRepositoryState.UNINITIALIZED;
                    repository.ErrorMessage = connex.Message;
                    throw connex;
                }

                // The security check itself can answer that authentication is still required. That
                // is treated as failed authentication, not as a connection error.
                if (response != null && response.AuthRequired)
                {
                    repository.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_FAILED;
                    repository.State = TeamRepositoryState.UNINITIALIZED;
                    throw new AuthenticationRequiredException(repository);
                }

                // The state becomes AUTHENTICATED before the session is stored.
                // ProvideCookieContainer still refuses calls until the session is in
                // repositorySessions.
                repository.State = TeamRepositoryState.AUTHENTICATED;
                repository.ErrorState = TeamRepositoryErrorState.NONE;
                repository.ErrorMessage = string.Empty;

                bool repoIsRenamed = false;
                try
                {
                    //Do not rename to "UUID", RestService has different @GET => public UUID getUUID()
                    response = session.SendGetRequest(RequestData.GETUUID, 0, ResponseFormat.XML, monitor);
                    RTCTrace.Msg(TraceLevel.Info, "UUID is " + response.Payload);
                    // When the returned id differs from the stored one, the new id is assigned. If
                    // that assignment leaves ErrorState at SERVER_RENAMED, the earlier state is
                    // restored and the rename is remembered, so it is thrown only after ServerInfo
                    // has been filled in.
                    if (!string.Equals(repository.RepositoryId, response.Payload))
                    {
                        TeamRepositoryErrorState state = repository.ErrorState;
                        repository.RepositoryId = response.Payload;
                        if (repository.ErrorState == TeamRepositoryErrorState.SERVER_RENAMED)
                        {
                            /* restore error state - we will set to this again later */
                            repoIsRenamed = true;
                            repository.ErrorState = state;
                        }
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error reading UUID " + ex);
                    // Any failure while reading the id marks the repository as unreachable, and
                    // the newly built session is not stored.
                    repository.ErrorState = TeamRepositoryErrorState.NO_CONNECTION;
                    repository.State = TeamRepositoryState.UNINITIALIZED;
                    throw ex;
                }

                // The session must be stored before GetServerInformation, because the modeled
                // service fetches its cookies through ProvideCookieContainer.
                lock (repositorySessions)
                {
                    if (repositorySessions.ContainsKey(repository))
                    {
                        repositorySessions[repository] = session;
                    }
                    else
                    {
                        repositorySessions.Add(repository, session);
                    }
                }

                ServerInformation serverInfo = null;

                try
                {
                    // Failure here is only logged. Login still succeeds with the ServerInfo left
                    // as it was.
                    serverInfo = GetServerInformation(repository, new SubProgressMonitor(monitor, 2));
                }
                catch (Exception e)
                {
                    // Ignore case where server is version 2.0 or 3.0 which do not support server information
                    RTCTrace.Msg(TraceLevel.Error, "Error getting server information " + e);
                }

                if (serverInfo != null)
                {
                    repository.ServerInfo.BuildId = serverInfo.BuildId;
                    repository.ServerInfo.IsDatabaseAvailable = serverInfo.IsDatabaseAvailable;
                    repository.ServerInfo.PublicUri = serverInfo.PublicUri;
                    repository.ServerInfo.Version = serverInfo.Version;

                    // On the first connect the StateId is seeded. When the server supplies none,
                    // for example because its database is unavailable so GetServerInformation
                    // returns an empty object, a local timestamp of the form yyyyMMdd-HHmmss:fff
                    // is used instead.
                    if (string.IsNullOrEmpty(repository.ServerInfo.StateId))
                    {
                        if (string.IsNullOrEmpty(serverInfo.StateId))
                        {
                            /* We have never been able to read the server state from the 
                             * server. The server must not support state and server identification
                             * operations. Create one based on the date. */
                            String timeStampString = DateTime.Now.ToString("yyyyMMdd-HHmmss:fff");
                            repository.ServerInfo.StateId = timeStampString;
                        }
                        else
                        {
                            /* First time through we populated the values given. */
                            repository.ServerInfo.StateId = serverInfo.StateId;
                            
                            // When the server sends no rename message, the default detailed
                            // message from RepositoryCommonMessages is stored.
                            if(!string.IsNullOrEmpty(serverInfo.ServerRenamedMessage)){
                                repository.ServerInfo.ServerRenamedMessage = serverInfo.ServerRenamedMessage;
                            }else{
                                repository.ServerInfo.ServerRenamedMessage = RepositoryCommonMessages.ServerRenameDetailedMessage;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(serverInfo.StateId))
                    {
                        /* See if the repository has been renamed, it may be different
                         * then when we past connected which will throw an error, like then */
                        string previousId = repository.ServerInfo.StateId;
                        // A known StateId that differs from the server's, such as stored "A"
                        // against returned "B", is reported as a rename. An empty server StateId
                        // never triggers this check.
                        if (!string.Equals(previousId, serverInfo.StateId))
                        {
                            ThrowServerRenamedException(repository, serverInfo);
                        }
                    }

                    if (repoIsRenamed)
                    { /* slightly later than expected since we want the ServerInfo attributes to all be set */
                        ThrowServerRenamedException(repository, serverInfo);
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Marks the repository as SERVER_RENAMED and adopts the server's StateId, so the next
        /// Login compares against the new value. The exception carries the stored message, which
        /// falls back to the default when the server sent none.
        /// </summary>
        private void ThrowServerRenamedException(ITeamRepository repository, ServerInformation info)
        {
            repository.ErrorState = TeamRepositoryErrorState.SERVER_RENAMED;
            // ErrorMessage takes the server's message as is, even when it is empty. Only
            // ServerInfo.ServerRenamedMessage receives the fallback below.
            repository.ErrorMessage = info.ServerRenamedMessage;
            repository.ServerInfo.StateId = info.StateId;

            if(!string.IsNullOrEmpty(info.ServerRenamedMessage)){
                repository.ServerInfo.ServerRenamedMessage = info.ServerRenamedMessage;
            }else{
                repository.ServerInfo.ServerRenamedMessage = RepositoryCommonMessages.ServerRenameDetailedMessage;
            }

            throw new ServerRenamedException(repository.ServerInfo.ServerRenamedMessage, repository);
        }

        /// <summary>
        /// Drops only the session. The cached ServiceInterfaceManager stays, and its calls throw
        /// AuthenticationRequiredException until the next Login.
        /// </summary>
        public void Logout(ITeamRepository repository)
        {
            lock (repositorySessions)
            {
                repositorySessions.Remove(repository);
            }
        }

        /// <summary>
        /// Opens a new session and requests the web UI initialization data. The response's
        /// AuthRequired flag tells Login whether credentials must be posted. On failure, the
        /// repository error fields are set and the exception is rethrown, so no session is
        /// returned.
        /// </summary>
        private RepositoryHttpSession InitializeJazzSession(ITeamRepository repository, out bool securityCheckNeeded, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, "", 10);
            try
            {
                RepositoryHttpSession 
                    jazzSession = new RepositoryHttpSession(repository);
                ServerResponse response = null;
                try
                {
                    // A timeout of 0 is passed here and for the repository id request, unlike the
                    // credential post, which uses the configured timeout.
                    response = jazzSession.SendGetRequest(RepositoryRestServiceProxy.RequestData.INITIALIZE, 0, ResponseFormat.TEXT, monitor);
                    securityCheckNeeded = response.AuthRequired;
                    // Checking for cancellation after the request lets a cancelled login stop
                    // before any credentials are sent.
                    ProgressMonitorUtil.CheckCancel(monitor);
                }
                catch (AuthenticationFailedException authexc)
                {
                    repository.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_FAILED;
                    repository.ErrorMessage = authexc.Message;
                    repository.State = TeamRepositoryState.UNINITIALIZED;
                    jazzSession = null;

                    RTCTrace.Msg(TraceLevel.Warning, "RepositoryHttpSession: Repository connection failed "+authexc.ToString());

                    throw authexc;
                }
                catch (RepositoryConnectionException rse)
                {
                    repository.ErrorState = TeamRepositoryErrorState.NO_CONNECTION;
                    repository.ErrorMessage = rse.Message;
                    repository.State = TeamRepositoryState.UNINITIALIZED;
                    jazzSession = null;

                    RTCTrace.Msg(TraceLevel.Warning, "RepositoryHttpSession: Repository connection failed "+ rse.ToString());

                    throw rse;
                }


                return jazzSession;
            }
            finally
            {
                monitor.Done();
            }
        }

      

        /// <summary>
        /// Never throws. Any error is logged and an empty ServerInformation is returned, so callers
        /// treat missing fields as "not reported".
        /// </summary>
        public ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor)
        {
            ServerInformation ret = new ServerInformation();
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, resources.RepositoryServiceResources.Fetching_Server_Information, 10);
                ServiceInterfaceManager man = GetServiceInterfaceManagerForRepository(repository);
                IServerStatusRestService serverInfo = man.GetModeledRestServiceInterface<IServerStatusRestService>();
                if (serverInfo != null)
                {
                    ServerInfoDTO info = serverInfo.getServerInfo(new SubProgressMonitor(monitor, 5));
                    // Fields are copied only when the server reports its database as available.
                    // Otherwise every field stays at its default.
                    if (info.DatabaseAvailable)
                    {
                        ret.BuildId = info.BuildId;
                        ret.IsDatabaseAvailable = info.DatabaseAvailable;
                        ret.Version = info.Version;
                        ret.PublicUri = info.PublicURI;
                        // The StateId and rename message are set only when the server includes a
                        // ServerState block.
                        if (info.ServerState != null)
                        { /* addressing mode */
                            ret.StateId = info.ServerState.ServerStateId;
                            ret.ServerRenamedMessage = info.ServerState.LastStateChangeMessage;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning   /* but not a fatal problem, so just log */    , ex);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
            return ret;
        }
    }
}
