using System;
using System.Reflection;
using System.Text;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    ///<summary>A REST invocation proxy implementation</summary>
    public class ResourceRestInvocationProxy : RepositoryRestInvocationProxy
    {
        internal ResourceRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        /// <summary>
		/// Create a rest proxy for the resource service.
        /// </summary>
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            ResourceRestInvocationProxy invocationProxy = new ResourceRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object proxy = invocationProxy.GetTransparentProxy();
            return (T)proxy;
        }

		/// <summary>Deserializes the server response buffer into the object.</summary>
		/// <param name="mc">The method call.</param>
		/// <param name="response">The response buffer obtained from the server.</param>
		/// <returns>The object parsed from the buffer.</returns>
		protected override object ProcessResponse(System.Runtime.Remoting.Messaging.IMethodMessage mc, byte[] response)
		{	
			// The response bytes are handed back undecoded, so callers receive the raw byte array.
			return response;
		}

		/// <summary>Overide to configure the request to accept anything.</summary>
		/// <param name="rs">The request state representing the request for which we are configuring the HttpServletRequest.</param>
		protected override void ConfigureRequest(RequestState rs)
		{
			// The base runs first so the Accept value set next replaces any it configured.
			base.ConfigureRequest(rs);
			rs.Request.Accept = "*/*";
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
            ParameterInfo[] parms = mc.MethodBase.GetParameters();
            // A first parameter declared as string is taken as a path relative to the base URI. No
            // other argument is used and no query is added.
            if (parms.Length > 0 && parms[0].ParameterType == typeof(String))
            {
                string urlbase = this.GetBaseURI();
                string temp = mc.Args[0] as string;
                if (temp == null)
                {
                    // A null path argument is rejected rather than producing a URI.
                    throw new ArgumentException();
                }
                // Drops one leading slash to avoid a doubled separator: base "x/" plus "/a/b"
                // gives "x/a/b".
                if (urlbase.EndsWith("/") && temp.StartsWith("/"))
                {
                    temp = temp.Substring(1);
                }
                uri = urlbase + temp;
                body = string.Empty;                
            }
            else
            {
                //otherwise, we construct the URL with "service/method/##ARGUMENTS##?query"
		        string resourceUri = this.GenerateResourceUri(mc);
                string query = string.Empty;
		        // GenerateParameters is called only when there are arguments.
		        if (mc.ArgCount > 0)
		        {
			        query = this.GenerateParameters(mc);
		        }
                // Only a null query suppresses the '?'. An empty query still appends it, so the
                // URI ends in '?'.
                if (query != null)
                {
                    resourceUri = resourceUri + '?' + query;
                }
                uri = resourceUri;                
                body = string.Empty;
            }
        }

		/// <summary>
		/// Utility to shorten the process of creating the resource URI.
		/// As part of the REST service, we build "service/method/##ARGUMENTS##".
		/// </summary>
		/// <param name="mc">The method whose arguments we are constructing from.</param>
		/// <returns>The constructed resource URL.</returns>
		private string GenerateResourceUri(System.Runtime.Remoting.Messaging.IMethodMessage mc)
		{
			// The path starts as base + "service/" + the service name. Argument segments follow.
			string result = this.GetBaseURI() + "service/" + WebRequestInvocationProxy.EvaluateServiceName(mc);
			StringBuilder queryBuilder = new StringBuilder();
			int argLength = mc.Args.Length;
			// Only arguments from index 1 to ArgCount-2 become path segments. With 4 arguments
			// that is indices 1 and 2; with fewer than 3 nothing is appended.
			for (int parmIdx = 1; parmIdx < argLength - 1; parmIdx++)
			{
				object arg = mc.Args[parmIdx];
				// Middle arguments must be non-null, because GetType on null throws.
				Type type = arg.GetType();
				if (type == typeof (string))
				{
					string val = (string) arg;
					// Each string is encoded and added as its own "/segment".
					queryBuilder.Append('/').Append(WebRequestInvocationProxy.EncodeURLPart(val));
				}
				else
				{
					// A non-string argument contributes one segment per public field with a
					// non-null value, in the order GetFields returns. Null fields are skipped.
					FieldInfo[] fields = arg.GetType().GetFields();
					foreach (var f in fields)
					{
						object val = f.GetValue(arg);
						if (val != null)
						{
							string valueString = val.ToString();
							queryBuilder.Append('/')
								.Append(WebRequestInvocationProxy.EncodeURLPart(valueString));
						} 
					}
				}
			}

			if (queryBuilder.Length != 0)
			{
				String suffix = queryBuilder.ToString();
				result = result + suffix;
			}
			return result;
		}
	}

	/// <summary>
	/// A REST invocation proxy implementation for basic content resources.
	/// The responses are given literally in their raw form.
	/// </summary>
    public class ResourceContentInvocationProxy : ResourceRestInvocationProxy
    {
        internal ResourceContentInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        /// <summary>
		/// Create a rest proxy for the resource service.
        /// </summary>
        public static T CreateResourceContentProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            ResourceContentInvocationProxy invocationProxy = new ResourceContentInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object proxy = invocationProxy.GetTransparentProxy();
            return (T)proxy;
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
            // The body is set up front. The fallback below overwrites it through its own out
            // parameter.
            body = string.Empty;
             //Determine whether the contentURI is set. If so, ignore the specified resource URI.
            if (mc.ArgCount == 1 && mc.Args[0].GetType() == typeof(string))
            {
                // A single string argument is appended, encoded, after the method-derived path.
                // "getFoo" with "x" gives base + "resource/Foo/x". A null argument throws in the
                // test above.
                uri = GenerateUri(mc) + '/' + WebRequestInvocationProxy.EncodeURLPart( mc.Args[0] as string);
            }
            else
            {
                // Any other argument shape falls back to the service path and query handling of
                // ResourceRestInvocationProxy.
                base.EvaluateUriAndParameters(mc, out uri, out body);
            }
        }

        /// <summary>
        /// Returns the produced uri using the method name.
        /// </summary>
        protected string GenerateUri(System.Runtime.Remoting.Messaging.IMethodMessage mc)
        {            
            string methodURI = null;
			// Only the exact prefixes "post" and "get" are stripped. Any other name leaves
			// methodURI null, and the concatenation then yields just base + "resource/".
			if (mc.MethodName.StartsWith("post"))
			{
				int prefixLength = "post".Length;
				// "postReport" becomes "Report".
				methodURI =	mc.MethodName.Substring(prefixLength, mc.MethodName.Length - prefixLength);
			}
			else if (mc.MethodName.StartsWith("get"))
			{
				int prefixLength = "get".Length;
				methodURI = mc.MethodName.Substring(prefixLength, mc.MethodName.Length - prefixLength);
			}
			string resourceUri = this.GetBaseURI() + "resource/" + methodURI;
			return resourceUri;
        }
    }

	/// <summary>
	/// A REST invocation proxy implementation for OSLC resources.
	/// The responses are given as JSON formatted in accordance with OSLC-specific MIME types.
	/// </summary>
    public class ResourceContentOSLCInvocationProxy : ResourceRestInvocationProxy
    {
        internal ResourceContentOSLCInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        /// <summary>
        /// Create a rest proxy for the resource service.
        /// </summary>
        public static T CreateResourceContentOSLCProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            ResourceContentOSLCInvocationProxy invocationProxy = new ResourceContentOSLCInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object proxy = invocationProxy.GetTransparentProxy();
            return (T)proxy;
        }

        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);
            rs.Request.Accept = "application/x-oslc-cm-change-request+json";
        }
    }

    /// <summary>
	/// A REST invocation proxy implementation for the rendering service.
    /// </summary>
    public class CompactRenderingInvocationProxy : ResourceRestInvocationProxy
    {
        internal CompactRenderingInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

        public static T CreateCompactRenderingInvocationProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            CompactRenderingInvocationProxy invocationProxy = new CompactRenderingInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object proxy = invocationProxy.GetTransparentProxy();
            return (T)proxy;
        }

		/// <summary>
		/// Return the content type for the POST.
		/// </summary>
		/// <returns>Return UTF-8.</returns>
        protected override string GetContentType()
        {
            return "UTF-8";
        }

        protected override void EvaluateUriAndParameters(System.Runtime.Remoting.Messaging.IMethodMessage mc, out string uri, out string body)
        {
            //Determine whether the contentURI is set. If so, ignore the specified resource URI.
            if (mc.ArgCount == 1 && mc.Args[0].GetType() == typeof(string))
            {
                // The single string argument is sent verbatim as the POST body. The URI is always
                // base + "_compactRendering".
                body = (mc.Args[0]) as string;
                uri = string.Format("{0}{1}", this.GetBaseURI(), "_compactRendering");
            }
            else
            {
                base.EvaluateUriAndParameters(mc, out uri, out body);
            }
        }

        /// <summary>Deserializes the server response buffer into the object.</summary>
        /// <param name="mc">The method call.</param>
        /// <param name="response">The response buffer obtained from the server.</param>
        /// <returns>The object parsed from the buffer.</returns>
        protected override object ProcessResponse(System.Runtime.Remoting.Messaging.IMethodMessage mc, byte[] response)
        {
            // The response bytes are decoded as UTF-8, so callers receive a string rather than the
            // byte array the base class returns.
            return System.Text.Encoding.UTF8.GetString(response);
        }
    }

	/// <summary>
	/// A REST invocation proxy implementation.
	/// The responses are given in their raw textual form.  Web exceptions are
	/// left to be handled at the higher levels.
	/// </summary>
    public class XmlContentInvocationProxy : ResourceRestInvocationProxy
    {
        internal XmlContentInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
        {
        }

		/// <summary>Create a rest proxy for the content service.</summary>
        public static T CreateXmlContentProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            XmlContentInvocationProxy invocationProxy = new XmlContentInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object proxy = invocationProxy.GetTransparentProxy();
            return (T)proxy;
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
			// Both out values are assigned before the guard so the early return leaves them
			// defined.
			body = uri = string.Empty;
			// Anything but exactly one string argument leaves the URI empty. A single null
			// argument throws on GetType.
			if (mc.ArgCount != 1 || mc.Args[0].GetType() != typeof (string)) return;
            //Determine whether the contentURI is set. If so, use it.
            uri = mc.Args[0] as string;
        }

        /// <summary>Handle the rest transport exception</summary>
        /// <param name="rte">The transport exception.</param>
        protected override void HandleRestTransportException(RestTransportException rte)
        {
			// Transport failures wrapping a WebException raise no IO error event here. Every other
			// failure raises the default event for this repository.
			if (rte.InnerException != null && rte.InnerException is System.Net.WebException)
			{
				// we want content webexceptions handled at the higher levels
				return;
			}
	        // keep this as the default
	        com.ibm.team.repository.common.events.TransportErrorEventMediator.DefaultInstance.RaiseIOError(this.repository);
        }
    }
}
