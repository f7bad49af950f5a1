using System;
using System.Text;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using System.Threading;
using com.ibm.team.repository.service.transport.http.resources;
using System.IO;
using System.Web;
using System.Diagnostics;

namespace com.ibm.team.repository.service.transport.http
{
	/// <summary>
	/// This is the class that does the REST invoking against an RTC Server.
	/// It implements the connection, authentication, cookie preservation,
	/// and issuing of request and responses.  
	/// </summary>
	public class RepositoryHttpSession
	{
        private const int DEFAULT_TIMEOUT = 500;
        private const int MAX_REDIRECTS = 20;
        private const string WWW_Authenticate = "WWW-Authenticate";
        private CookieContainer cc;
        private readonly com.ibm.team.repository.common.ITeamRepository repository;

        /// <summary>
        /// HTTP Session cookies
        /// </summary>
        /// <remarks>
        /// The RTC cookies used with this session.  All are preserved in this.
        /// </remarks>
        public CookieContainer CC
        {
            get { return cc; }
            set { cc = value; }
        }

		/// <summary>
		/// Constructor that takes an ITeamRepository connection
		/// </summary>
		/// <param name="repository">ITeamRepostiory connection</param>
		public RepositoryHttpSession(com.ibm.team.repository.common.ITeamRepository repository)
		{
			ServicePointManager.Expect100Continue = false;
			this.repository = repository;

			ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);
		}

		/// <summary>
		/// This method creates a web request with the specified parameters.
		/// </summary>
		/// <param name="uri">Uri as string to create the web request for</param>
		/// <param name="proxySettings">proxy settings</param>
		/// <param name="httpMethod">HTTP method to use</param>
		/// <param name="timeout">connection timeout in millis</param>
		/// <param name="autoRedirect">Auto redirect flag that controls the use of the redirect</param>
		/// <param name="responseFormat">Response form to get back</param>
		/// <returns>HttpWebRequest</returns>	
		private HttpWebRequest CreateWebRequest(string uri, IWebProxy proxySettings, string httpMethod, int timeout, bool autoRedirect, ResponseFormat responseFormat)
		{
            // create the web request
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
            webRequest.Method = httpMethod;

			ConfigureRequestHeader(webRequest);

			ConfigureRequest(webRequest, timeout, proxySettings, autoRedirect, responseFormat);
			return webRequest;
        }

		/// <summary>
		/// Configures the request for a JSON response
		/// </summary>
		/// <param name="httpWebRequest"></param>
		private void ConfigureRequest(HttpWebRequest httpWebRequest, int timeout, IWebProxy proxySettings, bool autoRedirect)
		{
			ConfigureRequest(httpWebRequest, timeout, proxySettings, autoRedirect, ResponseFormat.TEXT_JSON);
		}

        /// <summary>
        /// Configures the HTTP Request with the given values
        /// </summary>
        /// <param name="timeout">Timeout in milliseconds</param>
        /// <param name="httpWebRequest">HttpWebRequest to set the values into</param>
        /// <param name="proxySettings">proxySettings to set into the reqeust</param>
		/// <param name="autoRedirect">Auto redirect flag that controls the use of the redirect</param>
        private void ConfigureRequest(HttpWebRequest httpWebRequest, int timeout, IWebProxy proxySettings, bool autoRedirect, ResponseFormat responseFormat)
        {
            // configure the headers
            switch (responseFormat)
            {
                case ResponseFormat.TEXT_PLAIN:
                    httpWebRequest.Accept = RepositoryHttpConstants.REQUEST_HEADER_ACCEPT_PLAIN;
                    break;
                default:
                    httpWebRequest.Accept = RepositoryHttpConstants.REQUEST_HEADER_ACCEPT;
                    break;
            }

            httpWebRequest.ContentType = RepositoryHttpConstants.REQUEST_HEADER_CONTENT_TYPE;
			httpWebRequest.AllowAutoRedirect = autoRedirect;

			NetworkCredential cred = new NetworkCredential(repository.ConnectionInfo.UserName, repository.ConnectionInfo.Password);

			httpWebRequest.Credentials = cred;

            if (this.cc == null)
            {
                this.cc = new CookieContainer();
            }
            httpWebRequest.CookieContainer = cc;
			
            httpWebRequest.KeepAlive = true;

            // set timeout if necessary
            if (timeout != 0)
            {
                httpWebRequest.Timeout = timeout;
            }

            // set proxy if necessary
            if (proxySettings != null)
            {
                httpWebRequest.Proxy = proxySettings;
            }

        }

		/// <summary>
		/// Configures the request header
		/// </summary>
		/// <param name="httpWebRequest"></param>
		private void ConfigureRequestHeader(HttpWebRequest httpWebRequest)
		{
			WebHeaderCollection headerCollection = new WebHeaderCollection();

			// add headers
			headerCollection.Add(HttpRequestHeader.AcceptLanguage, RepositoryHttpConstants.REQUEST_HEADER_ACCEPT_LANGUAGE);
			headerCollection.Add(HttpRequestHeader.AcceptCharset, RepositoryHttpConstants.REQUEST_HEADER_ACCEPT_CHARSET);

			// add the authorization header.  This will prevent 401s from occurring in the challenge/response calls
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] tempByteArray = encoding.GetBytes(repository.ConnectionInfo.UserName + ":" + repository.ConnectionInfo.Password);
			headerCollection.Add(HttpRequestHeader.Authorization, "Basic " + Convert.ToBase64String(tempByteArray));

			httpWebRequest.Headers.Add(headerCollection);
			headerCollection.Clear();
		}

		/// <summary>
		/// This method sends a request on the transport, typically an HTTP request, 
		/// and keeps the cancelation state.
		/// </summary>
		/// <param name="httpWebRequest">HttpWebRequest</param>
		/// <param name="monitor">progress monitor that governs cancel status</param>
		/// <returns>ServerResponse</returns>
		private ServerResponse SendRequest(HttpWebRequest httpWebRequest, IProgressMonitor monitor)
		{
            ServerResponse serverResponse = null;

            RequestState rt = new RequestState(httpWebRequest, monitor);

            AutoResetEvent timeoutEvent = new AutoResetEvent(false);
            rt.Handle = ThreadPool.RegisterWaitForSingleObject(timeoutEvent, CheckOperationCancel, rt, 2000, false);

            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            finally
            {
                timeoutEvent.Set();
            }

            ProgressMonitorUtil.CheckCancel(monitor);
			serverResponse = new ServerResponse(response);

            return serverResponse;
		}

		/// <summary>
		/// Checks on the progress monitor and if canceled, aborts the request
		/// </summary>
		/// <param name="state">Custom object for state</param>
		/// <param name="timedOut">flag that is set when operation timed out</param>
		private void CheckOperationCancel(object state, bool timedOut)
		{
			RequestState reqState = state as RequestState;
			if (reqState != null)
			{
				if (timedOut)
				{
					if (reqState.ProgressMonitor.Canceled)
					{
						if (reqState.Handle != null)
						{
							reqState.Handle.Unregister(null);
						}
						reqState.Request.Abort();
					}
				}
				else
				{
					if (reqState.Handle != null)
					{
						reqState.Handle.Unregister(null);
					}
				}
			}			
		}
				
		/// <summary>
		/// This method writes the request parameters into the body of the
		/// post request.
		/// </summary>
		/// <param name="httpWebRequest"></param>
		/// <param name="request"></param>
		private void BuildPostRequestStream(HttpWebRequest httpWebRequest, string request)
        {
            if (!string.IsNullOrEmpty(request))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(request);

                httpWebRequest.ContentLength = bytes.Length;
                Stream stream = httpWebRequest.GetRequestStream();

                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
            }
		}

        /// <summary>
        /// This method builds the post request and passes back the http web
        /// request object.  
		/// </summary>
		/// <param name="repository">The ITeamRepository</param>
		/// <param name="serviceURI">The REST uri that is being posted to</param>
		/// <param name="parameters">Any request parameters</param>
		/// <param name="timeout">connection timout in miilis</param>
		/// <param name="responseFormat">How to format the response</param>
		/// <param name="requestString">The form body written to the request</param>
        /// <returns></returns>
        private HttpWebRequest BuildPostRequest(com.ibm.team.repository.common.ITeamRepository repository, string serviceURI, 
            RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, out string requestString)
        {
            string requestURI = this.repository.ConnectionInfo.RepositoryURI;
            if (!requestURI.EndsWith(RepositoryHttpConstants.SLASH_SEPARATOR))
            {
                requestURI += RepositoryHttpConstants.SLASH_SEPARATOR;
            }
            requestURI += serviceURI;
            HttpWebRequest webRequest = CreateWebRequest(requestURI, repository.ConnectionInfo.OptionalProxy, RepositoryHttpConstants.HTTP_METHOD_POST, timeout, true, responseFormat);


            requestString = string.Empty;
            if (parameters != null)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    // strip out the first '&'
                    if (i > 0)
                    {
                        requestString += RepositoryHttpConstants.PARAMETER_SEPARATOR;
                    }

					requestString += parameters[i].Name + RepositoryHttpConstants.NAME_VALUE_CONNECTOR + EncodeURLPart(parameters[i].Value);
                }
            }

            BuildPostRequestStream(webRequest, requestString);

			return webRequest;
        }

        /// <summary>
        /// This method builds the get request and passes back the http web
        /// request object.  
        /// </summary>
        /// <param name="serviceURI">The REST uri that is being requested</param>
        /// <param name="parameters">Any request parameters</param>
        /// <param name="timeout">Connection timeout in millis</param>
        /// <returns></returns>
        private HttpWebRequest BuildGetRequest(string serviceURI, 
            RequestParameter[] parameters, 
            int timeout, ResponseFormat responseFormat)
        {
            string requestURI = repository.ConnectionInfo.RepositoryURI;
            if (!requestURI.EndsWith(RepositoryHttpConstants.SLASH_SEPARATOR))
            {
                requestURI += RepositoryHttpConstants.SLASH_SEPARATOR;
            }
            requestURI += serviceURI;
            

            if (parameters != null)
            {
                int paramCount = parameters.Length;
                for (int i = 0; i < paramCount; i++)
                {
                    // strip out the first '&'
                    if (i > 0)
                    {
                        requestURI += RepositoryHttpConstants.PARAMETER_SEPARATOR;
                    }

					requestURI += parameters[i].Name + RepositoryHttpConstants.NAME_VALUE_CONNECTOR + EncodeURLPart(parameters[i].Value);
                }
            }

            HttpWebRequest webRequest = CreateWebRequest(requestURI, repository.ConnectionInfo.OptionalProxy, RepositoryHttpConstants.HTTP_METHOD_GET, timeout, true, responseFormat);

            return webRequest;
        }


		/// <summary>
		/// Encodes a string to be used in a URL.
		/// </summary>
		/// <param name="str">The string that needs to be encoded</param>
		/// <returns>An encoded version of the string</returns>		
		protected static string EncodeURLPart(string str)
		{			
			return HttpUtility.UrlEncode(str, Encoding.UTF8);			
		}

        /// <summary>
        /// This method builds and sends an HTTP Post request.
        /// </summary>
        /// <param name="repository">ITeamRepository</param>
        /// <param name="serviceURI">URI that we are requesting</param>
        /// <param name="parameters">Any parameters to send</param>
        /// <param name="timeout">connection timeout in millis</param>
        /// <param name="responseFormat">Response Format</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>ServerResposne with results</returns>        
        public ServerResponse SendPostRequest(com.ibm.team.repository.common.ITeamRepository repository, string serviceURI,
            RequestParameter[] parameters, int timeout, ResponseFormat responseFormat,
			IProgressMonitor monitor)
        {
            HttpWebRequest httpWebRequest = null;
            string requestString = null;
            try
            {
                httpWebRequest = BuildPostRequest(repository, serviceURI, parameters, timeout, responseFormat, out requestString);
				return SendRequest(httpWebRequest, monitor);
			}
			catch (WebException e)
			{
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Exception sending post request for {0}: {1}",serviceURI,e));

                if (e.Status == WebExceptionStatus.Timeout)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Timed out in authentication request");

                    throw new com.ibm.team.repository.common.exception.RepositoryConnectionTimedoutException(e.Message, repository);
                }
                else if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    return HandleProtocolErrors(repository, httpWebRequest, requestString, timeout, e, monitor);
                }
                else if (monitor.Canceled)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Canceled authentication request");
                    throw new OperationCanceledException();
                }
                else
                {
                    throw new com.ibm.team.repository.common.exception.RepositoryConnectionException(e.Message, repository);
                }
            }

		}

        /// <summary>
        /// Sends a GET request on the repository service
        /// </summary>
        /// <param name="serviceURI">the service URI</param>
        /// <param name="parameters">the parameters to send with the request</param>
        /// <param name="timeout">timeout value in millis</param>
        /// <param name="responseFormat">the ResponseFormat</param>
        /// <param name="monitor">Progress Monitor that governs cancellation</param>
        /// <returns>ServerResponse</returns>
        public ServerResponse SendGetRequest(string serviceURI, RequestParameter[] parameters, int timeout, ResponseFormat responseFormat, IProgressMonitor monitor)
        {
            HttpWebRequest webRequest = null;
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);

                webRequest = BuildGetRequest(serviceURI, parameters, timeout, responseFormat);

                return SendRequest(webRequest, new SubProgressMonitor(monitor, 50));
            }
            catch (WebException e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Exception sending get request for {0}: {1}", serviceURI, e));
                
				if (e.Status == WebExceptionStatus.Timeout)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Timed out in InitializeData request");

                    throw new com.ibm.team.repository.common.exception.RepositoryConnectionTimedoutException(e.Message, repository);
                }
                else if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    return HandleProtocolErrors(repository, webRequest, null, timeout, e, monitor);
                }
                else if (monitor.Canceled)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Canceled initialization request");
                    throw new OperationCanceledException();
                }
                else
                {
                    throw new com.ibm.team.repository.common.exception.RepositoryConnectionException(e.Message, repository);
                }
            }
            finally
            {
                monitor.Done();
            }
            
        }

		/// <summary>
		/// Sends a GET request on the repository service
		/// </summary>
		/// <param name="serviceURI">the service URI</param>
		/// <param name="timeout">timeout in millis</param>
		/// <param name="responseFormat">The ResponseFormat</param>
		/// <param name="monitor">Progress Monitor that governs cancellation</param>
		/// <returns>ServerResponse</returns>
		public ServerResponse SendGetRequest(string serviceURI, int timeout, ResponseFormat responseFormat, IProgressMonitor monitor)
		{
			return SendGetRequest(serviceURI, null, timeout, responseFormat, monitor);
		}

		#region private static authenticateServerCertificate

		private static bool ServerCertificateValidationCallback(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}

		#endregion


		#region private HandleProtocolErrors

		/// <summary>
		/// Checks to see if the web exception is caused by requiring server auth or not
		/// </summary>
		/// <param name="e"></param>
		/// <param name="requestString">The form body of a POST request, sent again with it; null for a GET</param>
		/// <param name="timeout"></param>
		/// <returns></returns>
		private ServerResponse HandleProtocolErrors(com.ibm.team.repository.common.ITeamRepository repository, HttpWebRequest request, string requestString, int timeout, WebException e, IProgressMonitor monitor)
		{
			if (e.Response is HttpWebResponse)
			{
				HttpWebResponse webResp = (HttpWebResponse)e.Response;
                HttpStatusCode statusCode = webResp.StatusCode;
                bool redirectRequired = IsRedirectRequired(webResp);
                webResp.Close();
                if (statusCode == HttpStatusCode.Unauthorized)
                {
                    if (redirectRequired)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Login needs a redirect at the client");
                        // Special case; we have a response from the other server.  This is valid.
                        return RedirectRequest(request, requestString, timeout, new SubProgressMonitor(monitor, 50));
                    }
                    else
                    {
                        throw new com.ibm.team.repository.common.exception.AuthenticationFailedException(e.Message, repository);
                    }
                }
                else if (statusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    throw new com.ibm.team.repository.common.exception.ProxyAuthenticationRequiredException(repository);
                }
			}
			throw new com.ibm.team.repository.common.exception.RepositoryConnectionException(e.Message, repository);
		}

		#endregion

        #region private Redirect

        private ServerResponse RedirectRequest(HttpWebRequest request, string requestString, int timeout, IProgressMonitor monitor)
        {
            HttpWebRequest redirectedRequest = null;
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, "", 100);

                int redirects = 0;
                
                //Make the new request object
                redirectedRequest = (HttpWebRequest)WebRequest.Create(request.RequestUri);
                redirectedRequest.Method = request.Method;

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Configuring the redirect request with Uri " + request.RequestUri);

                ServerResponse serverResponse = SendRequestHandleRedirects(redirectedRequest, timeout, requestString);

                HttpWebResponse webResponse = serverResponse.WebResponse;

                while (IsRedirectResponse(webResponse) && redirects < MAX_REDIRECTS)
                {
                    String redirectUri = webResponse.Headers["Location"];

                    redirectedRequest = (HttpWebRequest)WebRequest.Create(redirectUri);

                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Configuring the redirect request with Uri " + webResponse.ResponseUri);

                    serverResponse = SendRequestHandleRedirects(redirectedRequest, timeout, null);
                    webResponse = serverResponse.WebResponse;
                            
                    redirects++;

                }

                if (IsRedirectResponse(webResponse) && redirects >= MAX_REDIRECTS)
                {
                    throw new com.ibm.team.repository.common.exception.RepositoryConnectionException(RepositoryHttpTransportResources.Login_Failed_Too_Many_Redirects, repository);

                }

                return serverResponse;

            }
            catch (WebException e)
            {
                Uri uri = redirectedRequest == null ? null : redirectedRequest.RequestUri;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, string.Format("Exception sending redirected request for {0}: {1}", uri, e));

                if (e.Status == WebExceptionStatus.Timeout)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Timed out in authentication request");

                    throw new com.ibm.team.repository.common.exception.RepositoryConnectionTimedoutException(e.Message, repository);
                }
                else if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    if (e.Response is HttpWebResponse)
                    {
                        HttpWebResponse webResp = (HttpWebResponse)e.Response;
                        HttpStatusCode statusCode = webResp.StatusCode;
                        webResp.Close();
                        if (statusCode == HttpStatusCode.Unauthorized)
                        {
                            throw new com.ibm.team.repository.common.exception.AuthenticationFailedException(e.Message, repository);
                        }
                        else if (statusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            throw new com.ibm.team.repository.common.exception.ProxyAuthenticationRequiredException(repository);
                        }
                    }
                    throw new com.ibm.team.repository.common.exception.RepositoryConnectionException(e.Message, repository);
                    
                }
                else if (monitor.Canceled)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Canceled authentication request");
                    throw new OperationCanceledException();
                }
                else
                {
                    throw new com.ibm.team.repository.common.exception.RepositoryConnectionException(e.Message, repository);
                }
            }
            finally
            {
                monitor.Done();
            }     
        }

        /// <summary>
		/// This method sends a request and handles any redirects given by
		/// Login 
		/// </summary>
        /// <param name="redirectedRequest">The outbound redirected request</param>
        /// <param name="timeout">The timeout between redirects</param>
        /// <param name="requestString">The form body to send, or null</param>
		/// <returns>ServerResponse</returns>
		private ServerResponse SendRequestHandleRedirects(HttpWebRequest redirectedRequest, int timeout, string requestString)
		{			
            
            ConfigureRequestHeader(redirectedRequest);

            ConfigureRequest(redirectedRequest, timeout, repository.ConnectionInfo.OptionalProxy, false);

            // only the repository server receives the user's credentials
            if (!IsRepositoryServer(redirectedRequest.RequestUri))
            {
                redirectedRequest.Headers.Remove(HttpRequestHeader.Authorization);
                redirectedRequest.Credentials = null;
            }

            BuildPostRequestStream(redirectedRequest, requestString);

			ServerResponse serverResponse = new ServerResponse((HttpWebResponse)redirectedRequest.GetResponse());

            return serverResponse;
		}


		/// <summary>
		/// Checks whether the uri has the same scheme, host and port as the repository
		/// </summary>
		private bool IsRepositoryServer(Uri uri)
		{
			Uri repositoryUri;
			if (uri == null || !Uri.TryCreate(repository.ConnectionInfo.RepositoryURI, UriKind.Absolute, out repositoryUri))
			{
				return false;
			}
			return Uri.Compare(uri, repositoryUri, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// Checks to see if a redirect is required for authentication
		/// </summary>
        /// <param name="webResponse">The response which has an authenticate header specified</param>
        /// <returns>true if the response indicates a redirect is needed for authentication.</returns>
		private bool IsRedirectRequired(HttpWebResponse webResponse)
        {
            if (webResponse != null && webResponse.Headers[WWW_Authenticate] != null && 
                webResponse.StatusCode == HttpStatusCode.Unauthorized)
            {
                
                return true;
            }
            return false;
        }

	
		/// <summary>
		/// Checks to see if the response requires a redirect
		/// </summary>
		/// <param name="response">HttpWebResponse to check for redirect</param>
		/// <returns>true if a redirect is required</returns>
        private static bool IsRedirectResponse(HttpWebResponse response)
        {
            return response.StatusCode == HttpStatusCode.Found || 
                response.StatusCode == HttpStatusCode.Found || 
                response.StatusCode == HttpStatusCode.MovedPermanently ||
                response.StatusCode == HttpStatusCode.TemporaryRedirect ||
                response.StatusCode == HttpStatusCode.SeeOther ||
                response.StatusCode == HttpStatusCode.TemporaryRedirect ||
                response.StatusCode == HttpStatusCode.MovedPermanently;
        }
	    #endregion
	}

	/// <summary>
	/// This class maintains the async connection state.  If an operation is canceled,
	/// this class holds the state for the cancelation
	/// </summary>
	internal class RequestState
	{
		public HttpWebRequest Request { get; set; }
        public IProgressMonitor ProgressMonitor { get; set; }

        public RegisteredWaitHandle Handle { get; set; }

        public RequestState(HttpWebRequest request, IProgressMonitor monitor)
		{
			Request = request;
			ProgressMonitor = monitor;
		}

	}

	/// <summary>
	/// Parameter that is sent on the request
	/// </summary>
	public class RequestParameter
	{
		private string paramName;
		private string paramValue;

        /// <summary>
        /// Constructor to create a request parameter.
        /// </summary>
        /// <param name="name">The parameters name</param>
        /// <param name="value">The value associated with the request parameter.</param>
		public RequestParameter(string name, string value)
		{
			paramName = name;
			paramValue = value;
		}

        /// <summary>
        /// The name of the parameter
        /// </summary>
		public string Name
		{
			get { return paramName; }
			set { paramName = value; }
		}

        /// <summary>
        /// The value of the parameter
        /// </summary>
		public string Value
		{
			get { return paramValue; }
			set { paramValue = value; }
		}
	}

	/// <summary>
	/// This class hold the HTTP Response back from the http transport.
	/// </summary>
	public class ServerResponse
	{
		public const string RESPONSE_AUTH_MSG_KEY = "X-com-ibm-team-repository-web-auth-msg";
		public const string AUTH_FAILED_MSG = "authfailed";
		public const string AUTH_REQUIRED_MSG = "authrequired";

		private string httpCookie;
		private string payload;
		private bool authRequired;
		private HttpWebResponse webResponse;

        public string Cookie 
        {
            get { return httpCookie; }
            set { httpCookie = value; }
        }

        /// <summary>
        /// The HTTP response
        /// </summary>
        public HttpWebResponse WebResponse 
        {
            get { return webResponse; }
            set { webResponse = value; }
        }
        
        /// <summary>
        /// The payload
        /// </summary>
        public string Payload 
        {
            get { return payload; }
            set { payload = value; }
        }
        
        /// <summary>
        /// Authenticagtion required flag.  Tells us if we are authenticated
        /// </summary>
        public bool AuthRequired 
        {
			get { return authRequired; }
			set { authRequired = value; }
		}

		/// <summary>
		/// ServerResponse pulls its fields directly out of the HTTP response
		/// </summary>
		/// <param name="webResponse">HttpWebResponse</param>
		internal ServerResponse(HttpWebResponse webResponse)
		{            
            WebResponse = webResponse;

			authRequired = Authenticate();

			httpCookie = webResponse.Headers[HttpResponseHeader.SetCookie];

			// read response
			Encoding encoding = Encoding.GetEncoding("utf-8");
			StreamReader responseStream = new StreamReader(WebResponse.GetResponseStream(), encoding);
			payload = responseStream.ReadToEnd();
			responseStream.Close();
			// close request and response streams etc
			WebResponse.Close();
		}

		/// <summary>
		/// Determines if the response was authenticated,
		/// and if authentication failed it throws an exception
		/// </summary>
		/// <returns>true if response requires auth</returns>
		private bool Authenticate()
		{
			string authMsg = webResponse.Headers[RESPONSE_AUTH_MSG_KEY];

			if (authMsg != null)
			{
				if (authMsg.Equals(AUTH_FAILED_MSG))
				{
					webResponse.Close();
					throw new com.ibm.team.repository.common.exception.AuthenticationFailedException(RepositoryHttpTransportResources.AuthenticationFailed, (com.ibm.team.repository.common.ITeamRepository)null);
				}
				else if (authMsg.Equals(AUTH_REQUIRED_MSG))
				{
					return true;
				}
			}
			return false;		
		}

	}

	internal static class RepositoryHttpConstants
	{
		public const string REQUEST_HEADER_ACCEPT 			= "text/json";
		public const string REQUEST_HEADER_ACCEPT_PLAIN 	= "text/plain";
		public const string REQUEST_HEADER_ACCEPT_LANGUAGE 	= "en-us,en;q=0.5";
		public const string REQUEST_HEADER_ACCEPT_CHARSET 	= "ISO-8859-1,utf-8;q=0.7,*;q=0.7";
		public const string REQUEST_HEADER_CONTENT_TYPE 	= "application/x-www-form-urlencoded; charset=utf-8";

		public const string RESPONSE_AUTH_MSG_FAILED = "authfailed";
		public const string RESPONSE_AUTH_MSG_REQD = "authrequired";
		public const string RESPONSE_AUTH_MSG_KEY = "X-com-ibm-team-repository-web-auth-msg";

		public const string HTTP_METHOD_GET	 	= "GET";
		public const string HTTP_METHOD_POST 	= "POST";
		public const string HTTP_METHOD_PUT 	= "PUT";
		public const string HTTP_METHOD_DELETE	= "DELETE";

		public const string SLASH_SEPARATOR 	= "/";
		public const string PARAMETER_SEPARATOR = "&";
		public const string NAME_VALUE_CONNECTOR = "=";

		public const string JAZZ = "jazz";
	}
}
