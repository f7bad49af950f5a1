using System;
using System.Globalization;
using System.Net;
using System.Net.Security;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using com.ibm.team.foundation.core.web;
using com.ibm.team.foundation.service;

namespace com.ibm.team.repository.service.rest.internalimpl
{
	/// <summary>
	/// A REST invocation proxy implementation for Foundation services residing on Foundation server
	/// </summary>
	public class WebRestInvocationProxy : WebRequestInvocationProxy
	{
		/// <summary>
		/// Unauthorized.
		/// </summary>
		protected const int HttpUnAuthorized = (int) HttpStatusCode.Unauthorized;

		/// <summary>
		/// holds the connection info for the repository.
		/// </summary>
		protected readonly WebConnectionInfo webConnectionInfo;

		/// <summary>
		/// holds the action object
		/// </summary>
		protected readonly AcquireCookieContainer cookieContainerProvider;

		/// <summary>
		/// A constructor.
		/// </summary>
		/// <param name="myType">The proxy type.</param>
		/// <param name="webConnectionInfo">The web connection.</param>
		/// <param name="acquireCookieContainer">A call-back to get cookies.</param>
		protected WebRestInvocationProxy(Type myType, WebConnectionInfo webConnectionInfo, AcquireCookieContainer acquireCookieContainer)
			: base(myType)
		{
			this.cookieContainerProvider = acquireCookieContainer;
			this.webConnectionInfo = webConnectionInfo;
			ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
		}

		/// <summary>
		/// Overridden such that the appropriate base URI for operations can be determined.
		/// </summary>
		/// <returns>The base URI</returns>
		protected override string GetBaseURI()
		{
			string baseUrl = this.webConnectionInfo.ServerUrl;
			if (baseUrl.EndsWith("/"))
				return baseUrl;
			return baseUrl + '/';
		}

		private string GetAcceptLanguage()
		{
			string myLang = CultureInfo.CurrentUICulture.Name;
			System.Text.StringBuilder myBuilder = new System.Text.StringBuilder(myLang);
			int dashIndex = myLang.IndexOf('-');
			if (dashIndex != -1)
			{
				myBuilder.Append(',');
				myBuilder.Append(myLang.Substring(0, dashIndex)).Append(";q=0.8");
			}
			myBuilder.Append(",en;q=0.1");
			return myBuilder.ToString();
		}

		/// <summary>An override to configure the request with specific properties required for specific REST service invocations.</summary>
		/// <param name="rs">The request state representing the request for which we are configuring the HttpServletRequest.</param>
		protected override void ConfigureRequest(RequestState rs)
		{
			HttpWebRequest hwr = rs.Request;
			NetworkCredential myNetCreds = this.webConnectionInfo.NetworkCredentials;

			hwr.Headers[HttpRequestHeader.AcceptLanguage] = this.GetAcceptLanguage();
			hwr.Headers[HttpRequestHeader.AcceptCharset] = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";

			// perform explicit Basic authentication with the server
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] bytes = encoding.GetBytes(myNetCreds.UserName + ":" + myNetCreds.Password);

			hwr.Headers.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(bytes));
			hwr.Headers.Set("X-com-ibm-team-userid", myNetCreds.UserName);
			hwr.Accept = "text/json";
			hwr.ContentType = "application/x-www-form-urlencoded";
			rs.Request.Headers["X-Requested-With"] = "XMLHttpRequest";
			rs.Request.UserAgent = "RTC_VS_Client";
			System.Net.CookieContainer container = this.cookieContainerProvider(this.webConnectionInfo);
			if (container != null)
				hwr.CookieContainer = container;
			hwr.Credentials = myNetCreds;
			hwr.KeepAlive = true;
		}

		static bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}

		/// <summary>
		/// An override to check the response for a special header; if the special header requesting
		/// authentication is set, set exception thrown to an appropriate authentication exception.
		/// </summary>
		/// <param name="rs">The request state representing the request for which we are checking the header for possible authentication failure.</param>
		protected override void CheckResponseForAuthentication(RequestState rs)
		{

		}

		/// <summary>An override to end the call.</summary>
		/// <param name="requestState">The request state for which we are ending the call.</param>
		protected override void EndCall(RequestState requestState)
		{
		}

		/// <summary>
		/// A constructor.
		/// </summary>
		/// <param name="myType">The proxy type.</param>
		protected WebRestInvocationProxy(Type myType) : base (myType)
		{			
		}

		/// <summary>A hook that allows for pre-processing by a proxy before the request is performed.</summary>
		/// <param name="requestState">The request state to preprocess.</param>
		protected override void InitializeCall(RequestState requestState)
		{
		}

		/// <summary>
		/// The delegate to call to acquire a cookie container.
		/// </summary>
		/// <param name="webConnectionInfo">The web connection where the link is being created.</param>
		/// <returns>The cookie container or null if not available.</returns>
		public delegate System.Net.CookieContainer AcquireCookieContainer(WebConnectionInfo webConnectionInfo);
	}
}
