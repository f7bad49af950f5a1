using System;
using System.Net;
using System.Reflection;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.web;
using com.ibm.team.foundation.service;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.events;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.service.resources;

namespace com.ibm.team.repository.service.rest.internalimpl
{
	///<summary>A REST invocation proxy implementation for the RepositoryFeed</summary>
	public partial class FeedRestInvocationProxy : WebRestInvocationProxy
	{
		/// <summary>
		/// These are set only by the repository constructor. isRepositoryKnown picks the exception
		/// types, the request method and the retry path used below.
		/// </summary>
		private readonly ITeamRepository repository;
		private readonly bool isRepositoryKnown;

		private RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer;

		///<summary>Create satellite feed proxy</summary>
		/// <param name="webConnectionInfo">The web connection info where the feed come from.</param>
		public static T CreateServerRestProxy<T>(WebConnectionInfo webConnectionInfo, AcquireCookieContainer acquireCookieContainer)
		{
			FeedRestInvocationProxy invocationProxy = new FeedRestInvocationProxy(typeof(T), webConnectionInfo, acquireCookieContainer);
			object proxy = invocationProxy.GetTransparentProxy();
			return (T)proxy;
		}

		///<summary>Create l1 feed proxy</summary>
		/// <param name="repository">The l1 repository where the feed come from.</param>
		public static T CreateServerRestProxy<T>(ITeamRepository repository, RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
		{
			// Credentials are copied from the repository's connection info once, when the proxy is
			// created.
			var webConnectionInfo = new WebConnectionInfo()
			{
				ServerUrl = repository.ConnectionInfo.RepositoryURI,
				NetworkCredentials = new NetworkCredential(repository.ConnectionInfo.UserName,
														   repository.ConnectionInfo.Password)
			};
			FeedRestInvocationProxy invocationProxy = new FeedRestInvocationProxy(
				typeof(T), repository, webConnectionInfo, acquireCookieContainer);
			object proxy = invocationProxy.GetTransparentProxy();
			return (T)proxy;
		}

		internal FeedRestInvocationProxy(Type myType, WebConnectionInfo webConnectionInfo, AcquireCookieContainer acquireCookieContainer)
			: base(myType, webConnectionInfo, acquireCookieContainer)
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
			// Feed requests carry no body, and the whole target comes from the first argument.
			uri = GetUriFromParm(mc);
			body = string.Empty;
		}

		/// <summary>
		/// Retrieve the URI from the first field of the parameter wrapper.
		/// </summary>
		/// <param name="mc">The method invocation request</param>
		/// <returns>repository uri.</returns>
		protected string GetUriFromParm(System.Runtime.Remoting.Messaging.IMethodMessage mc)
		{
			// Proxy methods must take an IParameterWrapper first, and its first public field must
			// hold the URI. Any other shape, or a null field value, yields an empty URI.
			ParameterInfo[] parms = mc.MethodBase.GetParameters();
			if (parms.Length == 0)
			{
				// This is an error in how proxy methods should be defined.
				return string.Empty;
			}
			Type type = parms[0].ParameterType;
			if (typeof(com.ibm.team.foundation.dtos.IParameterWrapper).IsAssignableFrom(type))
			{
				object request = mc.Args[0];
				FieldInfo[] fields = type.GetFields();
				if (fields.Length < 1)
				{
					// no fields in the struct
					return string.Empty;
				}
				FieldInfo field = fields[0];
				object requestValue = field.GetValue(request);
				if (requestValue != null)
				{
					string changeRepositoryDescription = requestValue.ToString();
					return changeRepositoryDescription;
				}
			}
			return string.Empty;
		}

		/// <summary>An override to configure the request with specific properties required for specific REST service invocations.</summary>
		/// <param name="rs">The request state representing the request for which we are configuring the HttpServletRequest.</param>
		protected override void ConfigureRequest(RequestState rs)
		{
			base.ConfigureRequest(rs);
			HttpWebRequest hwr = rs.Request;
			// Only satellite feeds (no known repository) change the method. Repository feeds keep
			// whatever the base configured.
			if (!this.isRepositoryKnown)
			{
				if (rs.IsRetry)
				{
					// if retrying after a 401 we can no longer get on this call as the connection is actually forcibly closed due to authentication failes
					hwr.Method = "post".ToUpper();
					// The retry is a bodyless POST. ShouldRetry only accepts GET, so a request
					// that was already retried is not retried again.
					hwr.ContentLength = 0;
					return;
				}
				hwr.Method = "get".ToUpper();
			}
		}

		/// <summary>Deserializes the server response buffer into the object.</summary>
		/// <param name="mc">The method call.</param>
		/// <param name="response">The response buffer obtained from the server.</param>
		/// <returns>The object parsed from the buffer.</returns>
		protected override object ProcessResponse(System.Runtime.Remoting.Messaging.IMethodMessage mc, byte[] response)
		{	
			return response;
		}

		/// <summary>
		/// An override to check the response for a special header; if the special header requesting
		/// authentication is set, set exception thrown to an appropriate authentication exception.
		/// </summary>
		/// <param name="rs">The request state representing the request for which we are checking the header for possible authentication failure.</param>
		protected override void CheckResponseForAuthentication(RequestState rs)
		{
			// The status codes are checked before the header. A 401 or 407 returns early, so the
			// header is not read for them.
			if (rs.Response.StatusCode == HttpStatusCode.Unauthorized)
			{
				// authentication information is invalid
				rs.ThrownException = this.isRepositoryKnown ? new AuthenticationRequiredException(this.repository) : new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
				return;
			}
			if (rs.Response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
			{
				// the proxy authentication requirement is not satisfied
				if (this.isRepositoryKnown && this.repository.ConnectionInfo.IsProxyEnabled)
				{
					rs.ThrownException = this.isRepositoryKnown ? new ProxyAuthenticationRequiredException(this.repository) : new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
				}
				else
				{
					rs.ThrownException = new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
				}
				return;
			}
			// The header values "authfailed" and "authrequired" set an exception. A missing header
			// or any other value leaves ThrownException as it was.
			String authorizationMessage = rs.Response.Headers["X-com-ibm-team-repository-web-auth-msg"];
			if (authorizationMessage != null)
			{
				if (authorizationMessage.Equals("authfailed"))
				{
					// authentication information is invalid
					rs.ThrownException = this.isRepositoryKnown ? new AuthenticationFailedException(this.repository) : new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
				}
				if (authorizationMessage.Equals("authrequired"))
				{
					// authentication information is required but not specified
					rs.ThrownException = this.isRepositoryKnown ? new AuthenticationRequiredException(this.repository) : new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
				}
			}
		}

		/// <summary>An override to end the call.</summary>
		/// <param name="requestState">The request state for which we are ending the call.</param>
		protected override void EndCall(RequestState requestState)
		{
			IProgressMonitor monitor = requestState.ProgressMonitor;
			Exception thrownException = requestState.ThrownException;
			bool isUnauthorized = false;
			// we need to know how to get a cookie and what to do if it fails				
			if (thrownException is TeamRepositoryException) 
			{
				TeamRepositoryException trException = thrownException as TeamRepositoryException;
				int? exceptionCode = trException.StatusCode;
				// StatusCode is nullable, so a transport exception without a code never counts as
				// unauthorized.
				if (exceptionCode == HttpUnAuthorized && exceptionCode != null)
				{
					isUnauthorized = true;
				}
			}
			// For a known repository, a transport error raises an IO event. Needing authentication
			// while CONNECTED raises an event and retries once.
			if (isRepositoryKnown)
			{
				if (thrownException is RestTransportException && isRepositoryKnown)
				{
					TransportErrorEventMediator.DefaultInstance.RaiseIOError(this.repository);
				}
				else if ((thrownException is AuthenticationRequiredException || isUnauthorized) && this.repository.State == TeamRepositoryState.CONNECTED)
				{
					// if we are authorization required for any reason and the repository returns us to a connected state, we know we need a cookie
					TransportErrorEventMediator.DefaultInstance.RaiseAuthRequiredError(this.repository);
					// Only a first attempt that was not cancelled retries, so a retry that fails
					// does not loop.
					if (!requestState.IsRetry && !requestState.RequestCanceled)
					{
						RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: Authentication required, retrying...", requestState.RequestId));
						IProgressMonitor submonitor = null;
						if (monitor != null)
						{
							monitor.Subtask = RepositoryServiceResources.RetryingCall;
							submonitor = new SubProgressMonitor(monitor, 1);
						}
						// A separate state keeps the original monitor and request intact. The
						// retry's result and exception are copied back, and the retry state is
						// cleared even if the request throws.
						RequestState retryRequestState = new RequestState(requestState.MethodCallMessage, submonitor);
						try
						{
							retryRequestState.IsRetry = true;
							base.PerformRequest(retryRequestState);
							requestState.ThrownException = retryRequestState.ThrownException;
							requestState.ReturnObject = retryRequestState.ReturnObject;
							if (retryRequestState.ThrownException != null)
							{
								RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("RepositoryRestInvocationProxy::EndCall: Request {0}: {1}", retryRequestState.RequestId, retryRequestState.ThrownException));
							}
						}
						finally
						{
							retryRequestState.Clear();
						}
					}
				}
			}
			else if (isUnauthorized)
			{
				// Satellite feeds retry on the same state. The exception is reset and RequestDone
				// is re-armed, so the retry's outcome replaces the first one.
				if (ShouldRetry(requestState))
				{
					requestState.IsRetry = true;
					requestState.ThrownException = null;
					requestState.RequestDone.Reset();
					base.PerformRequest(requestState);
				}
				// Any failure left on this 401 path, whether retried or not, is reported as a web
				// authentication failure for the server URL.
				if (requestState.ThrownException != null)
				{
					requestState.ThrownException = new WebAuthenticationFailedException(webConnectionInfo.ServerUrl);
				}
			}
			else if (thrownException is WebAuthenticationFailedException)
			{
				requestState.ThrownException = thrownException;
			}
			// The monitor is finished on every path, including after a retry.
			if (monitor != null)
			{
				monitor.Done();
			}
		}

		private bool ShouldRetry(RequestState rs)
		{
			HttpWebRequest hwr = rs.Request;

			// A retry needs credentials to send and a first attempt made with GET. The retry
			// itself is sent as POST.
			if (webConnectionInfo.NetworkCredentials != null && hwr.Method == "GET")
			{
				return true;
			}
			return false;
		}
	}
}
