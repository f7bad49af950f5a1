/*
 * Remoting proxy that fetches hover content from a URL given as the first call argument. It sends
 * no body, asks the server for compact OSLC XML and returns the response bytes decoded as a UTF-8
 * string.
 */
using System;
using System.Text;
using System.Runtime.Remoting.Messaging;
using System.Xml.Serialization;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common.exception;
namespace com.ibm.team.repository.service.rest.internalimpl
{
	public class RichHoverUrlInvocationProxy : RepositoryRestInvocationProxy
	{
		private static String HOVER_REQUEST_HEADER_ACCEPT= "application/x-oslc-compact+xml";

        /// <summary>
        /// Creates a new proxy instance and returns its transparent proxy typed as T.
        /// </summary>
        public static T CreateServerRestProxy<T>(com.ibm.team.repository.common.ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
		{
            RichHoverUrlInvocationProxy reqProxy = new RichHoverUrlInvocationProxy(typeof(T), repository, acquireCookieContainer);
			Object proxy = reqProxy.GetTransparentProxy();
			return (T) proxy;
        }
        private String OSLC_Version_STRING = "oslc-core-version";
        private String OSLC_Version_Numer = "2.0";

        internal RichHoverUrlInvocationProxy(Type myType, com.ibm.team.repository.common.ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
		{
		}

        /// <summary>
        /// Only the first argument is read and used as the full request URI. Any further arguments
        /// are ignored.
        /// </summary>
        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            // the first argument is used as the URI
            uri = mc.Args[0] as string;
            body = String.Empty;

        }

        protected override void ConfigureRequest(RequestState rs)
        {
            // The base configuration runs first, so the compact Accept value set afterwards
            // overrides any Accept the base class set.
            base.ConfigureRequest(rs);
            rs.Request.Accept = HOVER_REQUEST_HEADER_ACCEPT;
        }

        /// <summary>
        /// The result is always a string, whatever return type the called interface method
        /// declares.
        /// </summary>
        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            return Encoding.UTF8.GetString(response);
        }
    }
}
