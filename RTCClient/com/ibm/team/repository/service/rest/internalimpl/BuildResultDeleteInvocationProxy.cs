using System;
using System.Reflection;


namespace com.ibm.team.repository.service.rest.internalimpl
{
	/// <summary>
	/// A rest invocation proxy for the Build Service, for "delete" operations--
	/// generates a URL less the method name by looking at attributes from the method
	/// and then invokes the method.
	/// </summary>
	public class BuildResultDeleteInvocationProxy : BuildRestInvocationProxy
	{
		/// <summary>
		/// Create a proxy for the build service.
		/// </summary>
		/// <param name="repository">The repository to use.</param>
		/// <param name="acquireCookieContainer">To acquire a cookie container for the queries.</param>
		/// <typeparam name="T">The proxy type to create</typeparam>
		/// <returns>The newly created proxy.</returns>
		public static T CreateServerRestProxy<T>(com.ibm.team.repository.common.ITeamRepository repository,
													AcquireCookieContainer acquireCookieContainer)
		{
			// The requested interface type is handed to the base so that calls on the returned
			// proxy are routed through EvaluateUriAndParameters below.
			BuildResultDeleteInvocationProxy invocationProxy = new BuildResultDeleteInvocationProxy(typeof(T), repository, acquireCookieContainer);
			object proxy = invocationProxy.GetTransparentProxy();
			// The proxy was built for typeof(T), so this cast matches the interface the caller
			// asked for.
			return (T)proxy;
		}

		///<summary>
		///Construct a proxy with<paramref name="myType"/> a proxy for <paramref name="repository" />.
		///</summary>
		/// <param name="myType">A proxy type</param>
		/// <param name="repository">The repository to use.</param>
		/// <param name="acquireCookieContainer">To acquire a cookie container for the queries.</param>
		internal BuildResultDeleteInvocationProxy(Type myType, com.ibm.team.repository.common.ITeamRepository repository,
													AcquireCookieContainer acquireCookieContainer)
			: base(myType, repository, acquireCookieContainer)
		{
		}

		/// <summary>
		/// When a request is made, use the Type information and constructor arguments for the invoked
		/// proxy method to determine the URI to request and any additional parameter data (e.g. POST body).
		/// </summary>
		/// <param name="mc">The method invocation request</param>
		/// <param name="uri">[out] The URI to use for the request.</param>
		/// <param name="body">[out] The POST body to use for the request.</param>
		protected override void EvaluateUriAndParameters(System.Runtime.Remoting.Messaging.IMethodMessage mc, out string uri, out string body)
		{
			// Delete requests send an empty body. The result UUID alone, carried in the path,
			// names the resource.
			body = string.Empty;
			// A null UUID from GetParameters still produces a URI, ending in "svc/" with nothing
			// after the slash.
			uri = GenerateUri(mc, GetParameters(mc));
		}

		/// <summary>
		/// Wraps the procedure to build the URI.
		/// </summary>
		/// <param name="mc">the message method call</param>
		/// <param name="resultUUID">the unique ID of the resource being created</param>
		/// <returns>a URI</returns>
		private string GenerateUri(System.Runtime.Remoting.Messaging.IMethodMessage mc, string resultUUID)
		{
			return this.GetBaseURI() + EvaluateSuffix(mc, resultUUID);
		}

		/// <summary>
		/// This method relies on the convention that all puts must contain a result UUID
		/// string in the argument list.  That is how a result UUID is determined as unique.
		/// </summary>
		/// <param name="mc">method call</param>
		/// <returns>The result UUID.</returns>
		private static string GetParameters(System.Runtime.Remoting.Messaging.IMethodMessage mc)
		{
			System.Reflection.ParameterInfo[] parms = mc.MethodBase.GetParameters();
			// Exactly one parameter is expected. Other arities give null rather than throwing.
			if (parms.Length != 1)
			{
				// This is an error in how proxy methods should be defined.
				return null;
			}
			// A first argument that is not a string also becomes null here.
			return mc.GetArg(0) as string;
		}

		/// <summary>
		/// All builder actions include the result UUID as a parameter in the URI path which makes it a unique named resource.
		/// </summary>
		/// <param name="resultUUID">the unique ID of the resource being created</param>
		private static string EvaluateSuffix(System.Runtime.Remoting.Messaging.IMethodMessage mc, string resultUUID)
		{

			// Only attributes declared on the method itself are searched (inherit false). The
			// first match is used.
			foreach (Attribute attr in mc.MethodBase.GetCustomAttributes(false))
			{
				if (attr is com.ibm.team.foundation.dtos.RestServiceNameAttribute)
				{
					// Unlike the check proxy, no method-name segment follows: Name "svc" and UUID
					// "u1" give "svc/u1".
					return string.Format("{0}/{1}", ((com.ibm.team.foundation.dtos.RestServiceNameAttribute)attr).Name, resultUUID);
				}
			}
			// Without the attribute the request targets the bare base URI.
			return string.Empty;
		}
	}
}
