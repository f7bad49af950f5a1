/*
 * Remoting proxy that sends generic XML or OSLC requests through the base
 * XmlContentInvocationProxy. Invoke intercepts the calls made on the transparent proxy. setCookie,
 * setAcceptHeader and setOslcVersion are answered locally and only store values in this instance.
 * putContent and every other call are forwarded to the base pipeline. ConfigureRequest then turns
 * the stored values into headers on each later request. The setters must therefore be called
 * before the requests they should affect. The values persist on this proxy instance until they are
 * set again.
 */
using System;
using System.Runtime.Remoting.Messaging;
using System.Net;
using System.Xml.Serialization;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class GenericInvocationProxy : XmlContentInvocationProxy
    {
        /// <summary>
        /// Raw Cookie header value from the last setCookie call; added verbatim to every request
        /// while it is non-empty.
        /// </summary>
        private string cookie;
        private string url;
        private string content;
        private string accept=null;
        private string oslcVersion = null;
        /// <summary>
        /// Session id taken from the cookie by WebRequestInvocationProxy.GetJsessionId and passed
        /// to SetCSRFHeader on each request.
        /// </summary>
        private string jsessionid;
       
        internal GenericInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
		{
		}
        /// <summary>
        /// Wraps a new proxy instance in its transparent proxy, so each call on the returned T
        /// arrives at Invoke with this instance's header state.
        /// </summary>
        public static T CreateXmlContentProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer) {
            GenericInvocationProxy reqProxy = new GenericInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object proxy = reqProxy.GetTransparentProxy();
            return (T)proxy;
        }

        /// <summary>
        /// Replaces the base configuration rather than extending it. The Cookie, Accept and
        /// oslc-core-Version headers are added only when their stored value is non-empty, while
        /// X-Requested-With, the user agent and the CSRF header are set on every request.
        /// </summary>
        protected override void ConfigureRequest(RequestState rs)
        {
            if (!string.IsNullOrEmpty(cookie))
            {
                rs.Request.Headers.Add(HttpRequestHeader.Cookie, cookie);
            }
            if (!string.IsNullOrEmpty(this.accept))
            {
                rs.Request.Accept = accept;
            }
            if (!string.IsNullOrEmpty(this.oslcVersion))
            {
                rs.Request.Headers.Add("oslc-core-Version", oslcVersion);
            }
            rs.Request.Headers["X-Requested-With"] = "XMLHttpRequest";

            rs.Request.UserAgent = "RTC_VS_Client";
            SetCSRFHeader(rs.Request, this.jsessionid);
        }

        /// <summary>
        /// The Accept value also serves as the request content type. With no Accept set, an OSLC
        /// change-request XML type is used.
        /// </summary>
        protected override string GetContentType()
        {
            if (!string.IsNullOrEmpty(this.accept))
            {
                return this.accept;
            }
            else
                return "application/x-oslc-cm-change-request+xml";
        }

        /// <summary>
        /// Dispatches on the remoting method name. The setter names return an empty ReturnMessage
        /// without contacting the server.
        /// </summary>
        public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage myIMessage)
        {
            String methodName = myIMessage.Properties["__MethodName"] as String;
            if (methodName == "setCookie")
            {
                object[] argValues = myIMessage.Properties["__Args"] as object[];
              

                if (argValues != null)
                {
                    // A non-string argument becomes null under "as", which clears the cookie and
                    // stops the Cookie header from being sent.
                    cookie = argValues[0] as string;
                   
                }
                // The session id is recomputed immediately so it always matches the current cookie
                // used by ConfigureRequest.
                this.jsessionid = WebRequestInvocationProxy.GetJsessionId(cookie);
                return new ReturnMessage(null, null);
            }
            else if (methodName == "putContent")
            {
                // putContent records its first two arguments as url and content and then still
                // goes through the normal base request path.
                object[] argValues = myIMessage.Properties["__Args"] as object[];
                if (argValues != null)
                {
                    url = argValues[0] as string;
                    content = argValues[1] as string;
                }
                return base.Invoke(myIMessage);
            }
            else if (methodName == "setAcceptHeader")
            {
                object[] argValues = myIMessage.Properties["__Args"] as object[];
                if (argValues != null)
                {
                    this.accept = argValues[0] as string;
                }
                return new ReturnMessage(null, null);
            }
            else if (methodName == "setOslcVersion")
            {
                object[] argValues = myIMessage.Properties["__Args"] as object[];
                if (argValues != null)
                {
                    this.oslcVersion = argValues[0] as string;
                }
                return new ReturnMessage(null, null);
            }
            else
            {
                return base.Invoke(myIMessage);
            }
   
        }

        /// <summary>
        /// Whatever error the base class builds is wrapped, together with the raw response, in an
        /// OSLCTeamRepositoryException.
        /// </summary>
        protected override TeamRepositoryException ProcessError(HttpStatusCode status, WebResponse httpWebResponse, String uri)
        {
            TeamRepositoryException res = base.ProcessError(status, httpWebResponse, uri);
            return new OSLCTeamRepositoryException(res, httpWebResponse);
        }

        /// <summary>
        /// Reads positional arguments by exact type, so a string subclass or any other type is
        /// ignored. For example, a call ("a/b", 42) yields uri "a/b" and body "". With no
        /// arguments, both values stay empty.
        /// </summary>
        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            // the first string argument is the URI, the second string argument is the body
            body = uri =String.Empty;
            if (mc.ArgCount > 0)
            {
                object arg0 = mc.Args[0];
                if (arg0 != null && arg0.GetType() == typeof(String))
                {
                    uri = arg0 as string;
                }
            }
            if (mc.ArgCount > 1)
            {
                object arg1 = mc.Args[1];
                if (arg1 != null && arg1.GetType() == typeof(String))
                {
                    body = arg1 as string;
                }
            }
           
        }
    }
}
