/*
 * Base for the REST proxies that builds request headers, Basic authentication, cookies and proxy
 * use from the repository's connection info. It also maps authentication failures in responses to
 * exceptions. Subclasses choose URIs, bodies and response parsing, while this class supplies the
 * base URI, request setup and the start and end of each call with progress reporting.
 * InitializeCall re-authenticates before a call when the repository is flagged as needing it.
 * EndCall retries a logged-in repository's call once after a first authentication failure.
 */
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.service.resources;
using System.Text;
using com.ibm.team.RTC.NET.diagnostic;
using System.Globalization;
using System.Diagnostics;
using System.Net.Security;
using com.ibm.team.foundation.service.jsonserializer;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Passes REST requests and responses over the HTTPWebRequest/Response channel.
    /// </summary>
    public abstract class RepositoryRestInvocationProxy : WebRequestInvocationProxy
    {
        /// <summary>
        /// Compared with TeamRepositoryException.StatusCode in EndCall to spot 401 errors carried
        /// by exceptions.
        /// </summary>
        private const int HttpUnAuthorized = 401;

        protected readonly ITeamRepository repository;

        protected readonly AcquireCookieContainer acquireCookieContainer;

        protected NetworkCredential credentials;


        /// <summary>
        /// Called for every request in ConfigureRequest. Returning null leaves the request without
        /// a cookie container and skips the CSRF header.
        /// </summary>
        public delegate CookieContainer AcquireCookieContainer(ITeamRepository repository);

        /// <summary>
        /// The user name and password are captured here into a NetworkCredential, so later changes
        /// to the connection info do not reach it. Each construction also replaces the process-wide
        /// certificate validation callback on ServicePointManager.
        /// </summary>
        protected RepositoryRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType)
        {
            this.repository = repository;
            this.acquireCookieContainer = acquireCookieContainer;

            credentials = new NetworkCredential(repository.ConnectionInfo.UserName, repository.ConnectionInfo.Password);
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);

        }

        /// <summary>
        /// Adds a trailing slash only when it is missing, so subclasses can append service paths
        /// directly; for example, a URI ending in /ccm becomes /ccm/.
        /// </summary>
        protected override string GetBaseURI()
        {
            string repoPath = repository.ConnectionInfo.RepositoryURI;
            if (repoPath.EndsWith("/"))
            {
                return repoPath;
            }
            return repoPath + '/';
        }

        /// <summary>
        /// For example, UI culture de-DE gives "de-DE,de;q=0.8,en;q=0.1", while a neutral culture
        /// such as fr, which has no hyphen, gives "fr,en;q=0.1".
        /// </summary>
        private string GetAcceptLanguage()
        {
            string current = CultureInfo.CurrentUICulture.Name;
            StringBuilder languages = new StringBuilder(current);
            int index = current.IndexOf('-');
            if (index != -1)
            {
                languages.Append(',');
                languages.Append(current.Substring(0, index)).Append(";q=0.8");
            }
            languages.Append(",en;q=0.1");
            return languages.ToString();
        }

        /// <summary>
        /// The Basic Authorization header is rebuilt from the current connection info on each
        /// request and is sent alongside the NetworkCredential captured at construction.
        /// </summary>
        protected override void ConfigureRequest(RequestState rs)
        {
            HttpWebRequest request = rs.Request;

            request.Headers[HttpRequestHeader.AcceptLanguage] = this.GetAcceptLanguage();
            request.Headers[HttpRequestHeader.AcceptCharset] = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";

            byte[] authBytes = new UTF8Encoding().GetBytes(repository.ConnectionInfo.UserName + ":" + repository.ConnectionInfo.Password);
            request.Headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(authBytes));

            request.Headers.Set("X-com-ibm-team-userid", repository.ConnectionInfo.UserName);

            request.Accept = "text/json";
            request.ContentType = "application/x-www-form-urlencoded";
            rs.Request.Headers["X-Requested-With"] = "XMLHttpRequest";
            rs.Request.UserAgent = "RTC_VS_Client";

            // The container is fetched for each request. When one exists, it is attached, and its
            // cookies for the repository URI supply the session id for the CSRF header.
            CookieContainer cookieContainer = acquireCookieContainer(repository);
            if (cookieContainer != null)
            {
                request.CookieContainer = cookieContainer;
            }

            request.Credentials = credentials;
            request.KeepAlive = true;

            if (cookieContainer != null)
            {
                SetCSRFHeader(request, GetJsessionId(cookieContainer.GetCookies(new Uri(repository.ConnectionInfo.RepositoryURI))));
            }

            if (repository.ConnectionInfo.IsProxyEnabled)
            {
                request.Proxy = repository.ConnectionInfo.OptionalProxy;
            }
        }

        /// <summary>
        /// Status codes are checked first. The auth-message header decides only when the status is
        /// neither 401 nor a 407 with the proxy enabled, so a 407 with the proxy disabled falls
        /// through to the header check.
        /// </summary>
        protected override void CheckResponseForAuthentication(RequestState rs)
        {
            if (rs.Response.StatusCode == HttpStatusCode.Unauthorized)
            {
                rs.ThrownException = new AuthenticationRequiredException(repository);
            }
            else if (rs.Response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired && repository.ConnectionInfo.IsProxyEnabled)
            {
                rs.ThrownException = new ProxyAuthenticationRequiredException(repository);
            }
            else
            {

                String errorHeader = rs.Response.Headers["X-com-ibm-team-repository-web-auth-msg"];
                if (errorHeader != null)
                {
                    if (errorHeader.Equals("authfailed"))
                    {
                        rs.ThrownException = new AuthenticationFailedException(repository);
                    }
                    if (errorHeader.Equals("authrequired"))
                    {
                        rs.ThrownException = new AuthenticationRequiredException(repository);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a server certificate only when the platform reported no SSL policy errors.
        /// </summary>
        private static bool ServerCertificateValidationCallback(object sender,
                System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                System.Security.Cryptography.X509Certificates.X509Chain chain,
                SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Checks transport errors first, then proxy authentication, then authentication, and
        /// finishes the progress monitor last in every case. A retry happens only for a logged-in
        /// repository on a request that is neither already a retry nor canceled, so a failed retry
        /// is never retried again. The retry's outcome replaces the original one.
        /// </summary>
        protected override void EndCall(RequestState requestState)
        {
            IProgressMonitor pm = requestState.ProgressMonitor;
            Exception thrownException = requestState.ThrownException;
            bool isAuthError = false;
            if (thrownException is TeamRepositoryException)
            {
                TeamRepositoryException te = thrownException as TeamRepositoryException;
                int? statusCode = te.StatusCode;
                // A nullable comparison is false when StatusCode is null, so only an actual 401
                // marks an authentication error.
                if (statusCode == HttpUnAuthorized && statusCode != null)
                {
                    isAuthError = true;
                }
            }
            if (thrownException is RestTransportException)
            {
                HandleRestTransportException(thrownException as RestTransportException);
            }
            else if (thrownException is ProxyAuthenticationRequiredException)
            {
                TransportErrorEventMediator.DefaultInstance.RaiseProxyAuthRequiredError(repository);
            }
            else if (thrownException is AuthenticationRequiredException || isAuthError)
            {
                if (repository.State == TeamRepositoryState.LoggedIn)
                {
                    TransportErrorEventMediator.DefaultInstance.RaiseAuthRequiredError(repository);

                    if (!requestState.IsRetry && !requestState.RequestCanceled)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, string.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: Authentication required, retrying...", requestState.RequestId));


                        IProgressMonitor subMonitor = null;
                        if (pm != null)
                        {
                            pm.Subtask = RepositoryServiceResources.RetryingCall;
                            subMonitor = new SubProgressMonitor(pm, 1);
                        }

                        // A fresh RequestState for the same call message. Its result and exception
                        // are copied back to the original state, and it is cleared even if
                        // PerformRequest throws.
                        RequestState rs = new RequestState(requestState.MethodCallMessage, subMonitor);
                        try
                        {
                            rs.IsRetry = true;
                            PerformRequest(rs);
                            requestState.ThrownException = rs.ThrownException;
                            requestState.ReturnObject = rs.ReturnObject;
                            if (rs.ThrownException != null)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, string.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: {1}", rs.RequestId, rs.ThrownException));
                            }
                        }
                        finally
                        {
                            rs.Clear();
                        }
                    }
                }
                
            }
            if (pm != null)
            {
                pm.Done();
            }
        }

        /// <summary>
        /// Subclasses may override this. By default it raises an IO error event for the repository.
        /// </summary>
        protected virtual void HandleRestTransportException(RestTransportException e)
        {
            TransportErrorEventMediator.DefaultInstance.RaiseIOError(repository);
        }
        /// <summary>
        /// Starts progress with 100 units of work. Before sending, it re-authenticates only when
        /// the repository is logged in or partially logged in, is flagged as needing
        /// authentication, and has both a user name and a password.
        /// </summary>
        protected override void InitializeCall(RequestState requestState)
        {
            IProgressMonitor pm = requestState.ProgressMonitor;
            if (pm != null)
            {
                pm.BeginWork(string.Format(RepositoryServiceResources.Connecting, repository.ConnectionInfo.RepositoryURI), 100);
            }
            if ((repository.State == TeamRepositoryState.LoggedIn ||
                repository.State == TeamRepositoryState.PartiallyLoggedIn) &&
                repository.ErrorState == TeamRepositoryErrorState.AuthenticationRequired &&
                repository.ConnectionInfo.UserName != null &&
                repository.ConnectionInfo.Password != null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "InitializeCall: authentication required, reautheticating");
                if (pm != null)
                {
                    pm.Subtask = RepositoryServiceResources.LoggingIn;
                }
                repository.ReAuthenticate();
            }
        }
    }
}
