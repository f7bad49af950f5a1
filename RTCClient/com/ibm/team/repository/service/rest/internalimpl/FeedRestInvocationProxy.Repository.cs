using System;
using com.ibm.team.foundation.core.web;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
	/// <summary>A feed proxy for the feeds of a known repository: it uses the repository's login session.</summary>
	public partial class FeedRestInvocationProxy
	{
		/// <summary>
		/// The base gets a lambda that ignores its argument and asks for this repository's cookie
		/// container. This lets feed requests ride on the repository's login session.
		/// </summary>
		internal FeedRestInvocationProxy(Type myType, ITeamRepository repository, WebConnectionInfo webConnectionInfo,
			RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
			: base(myType, webConnectionInfo, info => acquireCookieContainer(repository))
		{
			this.repository = repository;
			this.isRepositoryKnown = true;
			this.acquireCookieContainer = acquireCookieContainer;
		}
	}
}
