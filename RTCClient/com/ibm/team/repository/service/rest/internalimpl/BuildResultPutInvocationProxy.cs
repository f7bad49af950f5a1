using System;
using System.Reflection;
using System.Text;


namespace com.ibm.team.repository.service.rest.internalimpl
{
	/// <summary>
	/// A rest invocation proxy for the Build Service, for "create" operations--
	/// generates a URL less the method name, renders arguments in JSON, and
	/// invokes the method. The result UUID is passed to the method call through the argument list.
	/// </summary>
	public class BuildResultPutInvocationProxy : BuildRestInvocationProxy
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
			// The transparent proxy routes every call made on T back through this invocation
			// proxy, which builds the request from the call.
			BuildResultPutInvocationProxy invocationProxy = new BuildResultPutInvocationProxy(typeof(T), repository, acquireCookieContainer);
			object proxy = invocationProxy.GetTransparentProxy();
			return (T)proxy;
		}

		///<summary>
		///Construct a proxy with<paramref name="myType"/> a proxy for <paramref name="repository" />.
		///</summary>
		/// <param name="myType">A proxy type</param>
		/// <param name="repository">The repository to use.</param>
		/// <param name="acquireCookieContainer">To acquire a cookie container for the queries.</param>
		internal BuildResultPutInvocationProxy(Type myType, com.ibm.team.repository.common.ITeamRepository repository,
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
			string resultUUID;
			string jsonParameters;

			if (GetParameters(out resultUUID, out jsonParameters, mc))
			{
				// The URI is the base URI plus a suffix built from the method's attribute and the
				// result UUID, so the UUID names the resource.
				uri = this.BuildRestGenerateUri(mc, resultUUID);
				StringBuilder sb = new StringBuilder();
				// The body is the comma-joined pairs wrapped in braces. For example, arguments
				// (uuid, "a", "b") named (id, x, y) give {"x":"a","y":"b"}.
				sb.Append('{');
				sb.Append(jsonParameters);
				sb.Append('}');
				body = sb.ToString();
			}
			else
			{
				// Without parameters, both the URI and the body are empty.
				uri = body = string.Empty;
			}
		}


		/// <summary>
		/// This method relies on the convention that all puts must contain a result UUID
		/// string in the argument list.  That is how a result UUID is determined as unique.
		/// </summary>
		/// <param name="uuid">The result UUID</param>
		/// <param name="jsonString">JSON body serialized from the result object</param>
		/// <param name="mc">method call</param>
		/// <returns>True if the result UUID was found.</returns>
		private static bool GetParameters(out string uuid, out string jsonString, System.Runtime.Remoting.Messaging.IMethodMessage mc)
		{
			uuid = null;
			jsonString = string.Empty;

			// Argument 0 must be the result UUID. It goes into the URI path only, so the loop
			// below starts at 1 and leaves it out of the body.
			uuid = mc.GetArg(0) as string;
			for (int i = 1; i < mc.ArgCount; ++i)
			{
				// Every argument after the first must be non-null, because its ToString is taken.
				// Each value is sent as a JSON string, numbers included.
				jsonString += GetParametersInJson(mc.GetArgName(i), mc.GetArg(i).ToString());
				jsonString += ",";
			}
			// This drops the trailing comma. With only the UUID argument, the string stays empty
			// and the body is "{}".
			int lastIComma = jsonString.LastIndexOf(',');
			if (lastIComma != -1)
			{
				jsonString = jsonString.Substring(0, lastIComma);
			}

			return true;
		}

		/// <summary>
		/// Creates a name value pair json string.
		/// </summary>
		/// <param name="parameterName">name</param>
		/// <param name="parameterValue">value</param>
		/// <returns>name value pair json string</returns>
		private static string GetParametersInJson(string parameterName, string parameterValue)
		{
			StringBuilder buffer = new StringBuilder();
			buffer.Append('"');
			buffer.Append(parameterName);
			buffer.Append('"');
			buffer.Append(':');
			buffer.Append('"');
			// Backslashes are escaped before quotes, so the backslash added in front of a quote is
			// not doubled. For example, a"b\ becomes a\"b\\.
			buffer.Append(parameterValue.Replace("\\", "\\\\").Replace("\"", "\\\""));
			buffer.Append('"');
			return buffer.ToString();
		}

		/// <summary>
		/// Wraps the procedure to build the URI.
		/// </summary>
		/// <param name="mc">the message method call</param>
		/// <param name="resultUUID">the unique ID of the resource being created</param>
		/// <returns>a URI</returns>
		private string BuildRestGenerateUri(System.Runtime.Remoting.Messaging.IMethodMessage mc, string resultUUID)
		{
			return this.GetBaseURI() + EvaluateSuffix(mc, resultUUID);
		}

		/// <summary>
		/// All builder actions include the result UUID as a parameter in the URI path which makes it a unique named resource.
		/// </summary>
		/// <param name="resultUUID">the unique ID of the resource being created</param>
		private static string EvaluateSuffix(System.Runtime.Remoting.Messaging.IMethodMessage mc, string resultUUID)
		{

			// The first RestServiceNameAttribute decides the suffix. Name "builds", UUID "u1" and
			// MethodName "start" give "builds/u1/start", and an empty MethodName gives
			// "builds/u1". With no such attribute the suffix is empty.
			foreach (Attribute attr in mc.MethodBase.GetCustomAttributes(false))
			{
				if (attr is com.ibm.team.foundation.dtos.RestServiceNameAttribute)
				{

					if(!string.IsNullOrEmpty(((com.ibm.team.foundation.dtos.RestServiceNameAttribute) attr).MethodName))
					{
						return string.Format("{0}/{1}/{2}", ((com.ibm.team.foundation.dtos.RestServiceNameAttribute)attr).Name,
							resultUUID, ((com.ibm.team.foundation.dtos.RestServiceNameAttribute) attr).MethodName);
					}

					return string.Format("{0}/{1}", ((com.ibm.team.foundation.dtos.RestServiceNameAttribute)attr).Name,
						resultUUID);
				}
			}
			 return string.Empty;
		}
	}
}
