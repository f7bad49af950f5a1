using System;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.filesystem.client.@internal
{
    /// <summary>
    /// Passes the calls of a daemon service interface ([RestServiceName]) as REST requests to the local SCM
    /// daemon at its URL: GET/POST by the method's prefix, the Parms fields as parameters, the JSON answer read
    /// by the Deserializer, its errors as TeamRepositoryExceptions.
    /// </summary>
    public class DaemonRestInvocationProxy : WebRestInvocationProxy
    {
        private readonly string daemonUrl;

        public static T CreateDaemonRestProxy<T>(string daemonUrl)
        {
            return (T) new DaemonRestInvocationProxy(typeof(T), daemonUrl).GetTransparentProxy();
        }

        private DaemonRestInvocationProxy(Type myType, string daemonUrl)
            : base(myType)
        {
            this.daemonUrl = daemonUrl.EndsWith("/") ? daemonUrl : daemonUrl + "/";
        }

        protected override string GetBaseURI()
        {
            return daemonUrl;
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            rs.Request.Accept = REQUEST_HEADER_ACCEPT;
            rs.Request.UserAgent = USER_AGENT;
        }
    }
}
