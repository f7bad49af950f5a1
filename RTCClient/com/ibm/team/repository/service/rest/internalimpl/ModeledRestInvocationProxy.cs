/*
 * Creates repository REST proxies with no overrides, so every call made through the returned proxy
 * is turned into a request by the inherited RepositoryRestInvocationProxy logic.
 */
using System;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
	///<summary>A REST invocation proxy implementation</summary>
	public class ModeledRestInvocationProxy : RepositoryRestInvocationProxy
	{
		public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
		{
			ModeledRestInvocationProxy invocationProxy = new ModeledRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
			// The transparent proxy implements T and routes each method call on it back to this
			// instance.
			object proxy = invocationProxy.GetTransparentProxy();
			return (T)proxy;
		}

		internal ModeledRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
			: base(myType, repository, acquireCookieContainer)
		{
		}
	}
}
