/*
 * REST proxy that can work from a cookie supplied at runtime. A setCookie call on the proxy is
 * intercepted and stores the string. After that, requests carry the cookie, JSON Accept and a CSRF
 * header built from its session id, instead of the base setup. Errors whose response carries an
 * OAuth URL header are wrapped in OSLCTeamRepositoryException.
 */
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class CALMLinkDocumentRestInvocationProxy : RepositoryRestInvocationProxy
    {
        /// <summary>
        /// Null until setCookie stores a value. While it is null, requests use the base
        /// configuration.
        /// </summary>
        private string cookie;
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            CALMLinkDocumentRestInvocationProxy invocationProxy = new CALMLinkDocumentRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object transparentProxy = invocationProxy.GetTransparentProxy();
            return (T)transparentProxy;
        }

        internal CALMLinkDocumentRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer) { }


        protected override void ConfigureRequest(RequestState rs)
        {
            // The cookie branch skips the base setup entirely, so no Authorization header,
            // Accept-Language or cookie container is applied.
            if (cookie != null)
            {
                rs.Request.Accept = "text/json";

                rs.Request.Headers.Add(HttpRequestHeader.Cookie, cookie);
                rs.Request.Headers["X-Requested-With"] = "XMLHttpRequest";
                rs.Request.UserAgent = "RTC_VS_Client";

                SetCSRFHeader(rs.Request, GetJsessionId(cookie));
            }
            else
            {
                base.ConfigureRequest(rs);
            }
        }

        public override IMessage Invoke(IMessage myIMessage)
        {
            // setCookie never reaches the server and returns an empty result. A null argument
            // array leaves the cookie unchanged, and a non-string first argument sets it to null.
            if ("setCookie".Equals(myIMessage.Properties["__MethodName"] as string))
            {
                object[] args = myIMessage.Properties["__Args"] as object[];
                if (args != null)
                {
                    cookie = args[0] as string;
                }
                return new ReturnMessage(null, null);
            }
            return base.Invoke(myIMessage);
        }

        /// <summary>
        /// The base exception is passed to the wrapper together with the response only when the
        /// header is non-empty; otherwise it is returned as is.
        /// </summary>
        protected override TeamRepositoryException ProcessError(HttpStatusCode status, WebResponse httpWebResponse, string uri)
        {
            TeamRepositoryException toret = base.ProcessError(status, httpWebResponse, uri);
            string header = httpWebResponse.Headers.Get("X-jazz-web-oauth-url");
            if (string.IsNullOrEmpty(header))
            {
                return toret;
            }

            return new OSLCTeamRepositoryException(toret, httpWebResponse);
        }
    }
}
