/*
 * Remoting proxy for reading remote content through the ResourceRestInvocationProxy pipeline. It
 * changes only error handling: an HTTP 410 Gone result is turned into a
 * VersionedContentDeletedException, and every other error from the base class is returned
 * unchanged.
 */
using System;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Xml.Serialization;

using VersionedContentDeletedException = com.ibm.team.foundation.dtos.VersionedContentDeletedException;

namespace com.ibm.team.repository.service.rest.internalimpl
{
	public class RemoteContentRestInvocationProxy : ResourceRestInvocationProxy
	{

        internal RemoteContentRestInvocationProxy(Type myType, com.ibm.team.repository.common.ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
		{
		}

        /// <summary>
        /// Builds a new proxy for T and returns its transparent proxy, so that calls made on T are
        /// routed to this class.
        /// </summary>
        public static T CreateRemoteContentRestProxy<T>(com.ibm.team.repository.common.ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
		{
            RemoteContentRestInvocationProxy reqProxy = new RemoteContentRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
			Object proxy = reqProxy.GetTransparentProxy();
			return (T) proxy;
        }
        protected override TeamRepositoryException ProcessError(System.Net.HttpStatusCode status, System.Net.WebResponse httpWebResponse, String uri) {

			// Starts from the base error so status parsing stays in one place; a null base result
			// passes through as null.
			TeamRepositoryException baseException = base.ProcessError(status, httpWebResponse, uri);
            if (baseException != null && baseException.StatusCode == 410 && baseException.StatusCode != null)
            {
				return new com.ibm.team.foundation.dtos.VersionedContentDeletedException(baseException);
			}
			return baseException;
		}
	}
}
