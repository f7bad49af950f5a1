/*
 * Turns calls on a service interface into HTTP requests: a RealProxy subclass intercepts each
 * method call and derives the HTTP verb, URL and form parameters from the method name, its
 * declaring interface and its first argument. The calling thread blocks while PostCallback,
 * ResponseCallback and ReadCallback run on pool threads. Those callbacks pass one RequestState
 * between them and signal its PostDone and RequestDone events. Errors raised in the callbacks are
 * stored in RequestState.ThrownException and rethrown by Invoke on the calling thread, and the
 * response bytes are deserialized into the method's return type. Subclasses supply the base URI,
 * per-call setup and teardown, and hooks for headers and authentication checks.
 */
using com.ibm.team.repository;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service.jsondeserializer;
using com.ibm.team.foundation.service.jsonserializer;
using com.ibm.team.foundation.json;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.service
{
    /// <summary>
    /// An exception that indicates that a transport-level exception has occurred.
    /// This will typically be a 404 or 500 error or similar.
    /// </summary>
    [Serializable]
    public class RestTransportException : Exception
    {
        public RestTransportException(String message)
            : base(message)
        {
        }
        public RestTransportException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// An exception that indicates an authentication failure  
    /// </summary>
    [Serializable]
    public class RestAuthenticationException : RestTransportException
    {
        public RestAuthenticationException(String message)
            : base(message)
        {
        }
        public RestAuthenticationException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    [Serializable]
    public class RestHttpException : RestTransportException
    {
        public RestHttpException(String message)
            : base (message)
        {
        }
        public RestHttpException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
    
    /// <summary>
    /// Subclasses pass the interface type to the base constructor; RealProxy's transparent proxy
    /// then routes every interface call to Invoke.
    /// </summary>
    public abstract class WebRequestInvocationProxy : RealProxy
    {
        /// <summary>
        /// These lower-case verbs are matched as prefixes of interface method names, so 'postLogin'
        /// maps to POST, and their upper-case forms become the HTTP method.
        /// </summary>
        protected const String POST = "post";
        protected const String GET = "get";
        protected const String PUT = "put";
        protected const String DELETE = "delete";

        public const string REQUEST_HEADER_ACCEPT_CHARSET = "ISO-8859-1,utf-8;q=0.7,*;q=0.7";
        public const string REQUEST_HEADER_CONTENT_TYPE = "application/x-www-form-urlencoded";
        public const string REQUEST_HEADER_ACCEPT = "text/json";
        public const string USER_AGENT = "RTC_VS_Client";
        public const string X_Requested_With = "X-Requested-With";
        public const string X_Requested_With_Value = "XMLHttpRequest";
        /// <summary>
        /// SetCSRFHeader fills this header with the session id.
        /// </summary>
        public const string Csrf_Header = "X-Jazz-CSRF-Prevent";
        public const string JSESSION_STR = "JSESSIONID";
        /// <summary>
        /// The string overload of GetJsessionId looks for this prefix in a raw Cookie header.
        /// </summary>
        public const string JSESSION_EQUAL_STR = "JSESSIONID=";
        public const string AUTH_FAILED_MSG = "authfailed";       // indicates that the authentication failed
        public const string AUTH_REQUIRED_MSG = "authrequired";  // indicates that authentication is required
        public const string RESPONSE_AUTH_MSG_KEY = "X-com-ibm-team-repository-web-auth-msg"; //Returned by the server as a response header. 
        public const string AUTH_SPECIAL_USERAUTH = "X-com-ibm-team-userid"; // 'special' header for ldap auth
        public const string BASIC_AUTHENTICATION_TYPE = "Basic";

        ///HTTP method (GET, POST, PUT) to be used
        public const string HTTP_METHOD_GET = "GET";
        public const string HTTP_METHOD_POST = "POST";
        public const string HTTP_METHOD_PUT = "PUT";
        public const string HTTP_METHOD_DELETE = "DELETE";

        public const string SLASH_SEPARATOR = "/";
        public const string PARAMETER_SEPARATOR = "&";
        public const string NAME_VALUE_CONNECTOR = "=";
        public const string JAZZ = "jazz";

        /// <summary>
        /// This is the number of milliseconds between cancellation checks on the registered wait in
        /// PerformRequest, not a limit on the request's duration, because the wait is re-armed
        /// until the response handle signals.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 500;

        /// <summary>
        /// PerformRequest calls InitializeCall first, and EndCall runs in its finally block even
        /// when InitializeCall or the request fails.
        /// </summary>
        protected abstract void InitializeCall(RequestState requestState);
        protected abstract void EndCall(RequestState requestState);

        /// <summary>
        /// The value must end with a separator, since GenerateUri appends 'service/' to it
        /// directly.
        /// </summary>
        protected abstract String GetBaseURI();

        protected WebRequestInvocationProxy(Type myType) : base(myType)
        {
        }

        /// <summary>
        /// Runs the whole request synchronously on the calling thread, then turns the outcome into
        /// a ReturnMessage or an exception; the RequestState is cleared in every case, which closes
        /// its events.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override IMessage Invoke(IMessage myIMessage)
        {
            MethodCallMessageWrapper wrapper = new MethodCallMessageWrapper((IMethodCallMessage)myIMessage);
            RequestState state = new RequestState(wrapper, GetMonitor(wrapper));
            try
            {
                PerformRequest(state);
                // Cancellation, whether set by ScanTimeoutCallback or read from the progress
                // monitor, takes precedence over any stored exception or result.
                if (state.RequestCanceled)
                {
                    throw new System.OperationCanceledException();
                }

                // evaluate the exception after the request is complete and the monitor is done.... 
                Exception exc = state.ThrownException;
                if (exc != null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Request {0}: {1}", state.RequestId, exc));
                    // Rethrowing with 'throw exc' replaces the exception's stack trace, so the
                    // trace captured on the callback thread is first copied into
                    // OriginalStackTrace for TeamRepositoryException.
                    if (exc is TeamRepositoryException)
                    {
                        ((TeamRepositoryException)exc).OriginalStackTrace = exc.StackTrace;
                    }
                    throw exc;
                }

                Object returnObject = state.ReturnObject;
                return new ReturnMessage(returnObject, wrapper.Args, wrapper.ArgCount, wrapper.LogicalCallContext, (IMethodCallMessage)wrapper);
            }
            finally
            {
                state.Clear();
            }
        }
       
        /// <summary>
        /// Builds and sends the HTTP request and blocks until the callbacks signal completion. It
        /// does not let exceptions escape; instead it stores them in rs.ThrownException for Invoke
        /// to rethrow.
        /// </summary>
        protected void PerformRequest(RequestState rs)
        {
            DateTime start = DateTime.Now;
            try
            {
                InitializeCall(rs);

                String method = GetRequestMethod(rs.MethodCallMessage);

                String uri;
                String body;
                // For a GET the parameters go into the query string and the body is empty; for any
                // other verb they become the form body.
                EvaluateUriAndParameters(rs.MethodCallMessage, out uri, out body);
                // GetBodyForTrace masks the password in a postLogin body before it is traced.
                RTCTrace.Msg(TraceLevel.Info, String.Format("Executing Request {0}, {1}: {2} {3}", rs.RequestId, start, uri, GetBodyForTrace(rs, body)));

                // A value of -1 removes the limit on how much of an error response body is read,
                // so ProcessError sees the whole server message; this static setting applies to
                // every HttpWebRequest in the process.
                HttpWebRequest.DefaultMaximumErrorResponseLength = -1;
                HttpWebRequest hreq = (HttpWebRequest)WebRequest.Create(uri);
                hreq.Method = method;

                rs.Request = hreq;
                rs.RequestURI = uri;

                // ConfigureRequest runs after Method and rs.Request are set but before ContentType
                // and ContentLength, so subclasses can add headers and credentials here.
                ConfigureRequest(rs);
             
                // An empty body skips the upload entirely, which always happens for GET.
                if (!String.IsNullOrEmpty(body))
                {
                    rs.PostData = GenerateBodyContents(rs.MethodCallMessage, body);
                    hreq.ContentType = GetContentType();
                    // ContentLength must equal the number of bytes PostCallback writes.
                    hreq.ContentLength = rs.PostData.Length;
                    hreq.BeginGetRequestStream(new AsyncCallback(PostCallback), rs);

                    // PostCallback sets PostDone in its finally block, so this wait ends whether
                    // the write succeeds or fails.
                    rs.PostDone.WaitOne();
                }

                // we may abort in PostCallback ... 
                if (rs.ThrownException != null || rs.RequestCanceled)
                {
                    return;
                }

                if (rs.ProgressMonitor != null)
                {
                    // Reports 10 units of progress once the body, if any, has been sent.
                    rs.ProgressMonitor.Worked(10);
                }

                IAsyncResult iar = hreq.BeginGetResponse(new AsyncCallback(ResponseCallback), rs);
                // The wait is re-armed every DEFAULT_TIMEOUT milliseconds until the response
                // handle signals, which lets ScanTimeoutCallback abort the request after the
                // caller cancels.
                rs.WaitHandle = ThreadPool.RegisterWaitForSingleObject(iar.AsyncWaitHandle, new WaitOrTimerCallback(ScanTimeoutCallback), rs, DEFAULT_TIMEOUT, false);
                // ResponseCallback sets this event on error or cancellation; otherwise
                // ReadCallback sets it after the last read.
                rs.RequestDone.WaitOne();
            }
            catch (Exception ex)
            {
                rs.ThrownException = ex;
            }
            finally
            {
                // Unregistering the wait stops further cancellation scans once the request is
                // over.
                if (rs.WaitHandle != null)
                {
                    rs.WaitHandle.Unregister(null);
                }
                CloseRequest(rs);
                // These cleanup steps run on success, failure and cancellation alike.
                ProgressMonitorUtil.IncrementParentMonitorCount(rs.ProgressMonitor, rs.RequestId);
                EndCall(rs);
                TimeSpan ts = DateTime.Now - start;
                // The byte count comes from byteBuffer, which Clear does not reset, and Invoke
                // calls Clear only after this line has run.
                RTCTrace.Msg(TraceLevel.Info, String.Format("Request {0}: Duration {1:0.00} sec ####{2}:{3}:{4}:{5}", rs.RequestId, ts.TotalSeconds, 1, rs.RequestId, ts.TotalSeconds, rs.byteBuffer.Count));
            }
        }

        /// <summary>
        /// Subclasses may override this to encode the body differently; the default sends the
        /// body's UTF-8 bytes.
        /// </summary>
        protected virtual byte[] GenerateBodyContents(MethodCallMessageWrapper wrapper, string body)
        {
            return Encoding.UTF8.GetBytes(body);
        }

        protected virtual String GetContentType()
        {
            return REQUEST_HEADER_CONTENT_TYPE;
        }

        /// <summary>
        /// Closing the response releases its connection; a failure while closing is only traced, so
        /// the remaining cleanup still runs.
        /// </summary>
        private static void CloseRequest(RequestState rs)
        {
            HttpWebResponse hwebRes = rs.Response;
            if (hwebRes != null)
            {
                try
                {
                    hwebRes.Close();
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Request {0}: Problem disposing response {1}", rs.RequestId, e));
                }
            }
        }

        /// <summary>
        /// Hide the password protected content so that SNOOP doesn't show it.
        /// </summary>
        private string GetBodyForTrace(RequestState rs, String uri)
        {
            if (rs.MethodCallMessage.MethodName != "postLogin")
            {
                // do not perform any traces for other web services
                return uri;
            }
            // The password value is found either after '&password=' or at the very start of the
            // body, and everything up to the next '&' is replaced. Example: for
            // 'user=a&password=secret&x=1', pass is 6 + 10 = 16, the next '&' is at 22, and the
            // result is 'user=a&password=***&x=1'.
            int pass = uri.IndexOf("&password=");
            if (pass != -1)
            {
                pass += "&password=".Length;
            }
            else if (uri.StartsWith("password="))
            {
                pass = "password=".Length;
            }
            if (pass != -1)
            {
                int end = uri.IndexOf('&', pass);
                if (end == -1)
                    end = uri.Length;
                return uri.Substring(0, pass) + "***" + uri.Substring(end);
            }
            return uri;
        }

        /// <summary>
        /// Chooses the verb from the method-name prefix, checking post, get, put and delete in that
        /// order and defaulting to GET; matching is case-sensitive, so 'Postfoo' gives GET.
        /// </summary>
        private static String GetRequestMethod(MethodCallMessageWrapper mc)
        {
            String method = GET.ToUpper();
            if (mc.MethodName.StartsWith(POST))
            {
                method = POST.ToUpper();
            }
            else if (mc.MethodName.StartsWith(GET))
            {
                method = GET.ToUpper();
            }
            else if (mc.MethodName.StartsWith(PUT))
            {
                method = PUT.ToUpper();
            }
            else if (mc.MethodName.StartsWith(DELETE))
            {
                method = DELETE.ToUpper();
            }

            return method;
        }

        // asynchronous callback methods for handling network events

        private void ResponseCallback(IAsyncResult ar)
        {
            // Runs on a pool thread when the response headers arrive. It either starts the chunked
            // read handled by ReadCallback or, on error or cancellation, signals RequestDone
            // itself.
            RequestState rs = (RequestState)ar.AsyncState;
            if(rs.Request == null)
            {
                // This can happen in the context of a multi-threaded test where we make parallel calls to
                // connect and to save simultaneously - the save call gets aborted since it's being done
                // in preference over reconnection on an expired connection
                return;
            }
            String uri = rs.Request.Address.ToString();
            try
            {
                HttpWebResponse hwebRes = (HttpWebResponse)rs.Request.EndGetResponse(ar);
                rs.Response = hwebRes;

                // A subclass can set ThrownException or cancel here to stop before the body is
                // read. An exception thrown from this hook is caught below and, unless the call is
                // cancelled, wrapped in RestTransportException.
                CheckResponseForAuthentication(rs);

                if (rs.ThrownException != null || rs.RequestCanceled)
                {
                    return;
                }

                Stream responseStream = rs.Response.GetResponseStream();
                rs.ResponseStream = responseStream;
                // This path leaves RequestDone unset; ReadCallback signals it after the last
                // chunk.
                rs.ResponseStream.BeginRead(rs.ReadBuffer, 0, RequestState.BUF_SIZE, new AsyncCallback(ReadCallback), rs);
            }
            catch (Exception ex)
            {
                // We get a WebException if (for instance) we get a 404. This will throw up through
                // here - we shouldn't treat this as a failure. Will be processed elsewhere.
                if (ex is WebException && ((WebException)ex).Status == WebExceptionStatus.ProtocolError)
                {
                    // The response carried by the WebException holds the server's error body,
                    // which ProcessError turns into a TeamRepositoryException.
                    HttpWebResponse response = (HttpWebResponse)((WebException)ex).Response;
                    HttpStatusCode status = response.StatusCode;

                    rs.ThrownException = ProcessError(status, response, uri);
                }
                else if (ex is DeserializerException) {
                    rs.ThrownException = ex;
                }
                else if (!rs.RequestCanceled)
                {
                    // Failures that occur after a cancel, such as the abort issued by
                    // ScanTimeoutCallback, are not recorded, so Invoke reports cancellation
                    // instead.
                    rs.ThrownException = new RestTransportException(String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_exception_occured, uri), ex);
                }
            }
            finally
            {
                if (rs.RequestCanceled || rs.ThrownException != null)
                {
                    rs.RequestDone.Set();
                }
            }
        }


        /// <summary>
        /// Each completed read appends its bytes and starts the next read into the same ReadBuffer.
        /// A read of zero bytes marks the end of the stream, and the collected bytes are then
        /// deserialized.
        /// </summary>
        private void ReadCallback(IAsyncResult asyncResult)
        {
            RequestState rs = (RequestState)asyncResult.AsyncState;
            bool readerOpen = false;
            Stream responseStream = rs.ResponseStream;

            if (rs.ResponseStream == null)
            {
                return;
            }

            try
            {
                int read = responseStream.EndRead(asyncResult);

                if (read > 0)
                {
                    AppendBuffer(rs.byteBuffer, rs.ReadBuffer, read);
                    responseStream.BeginRead(rs.ReadBuffer, 0, RequestState.BUF_SIZE, new AsyncCallback(ReadCallback), rs);
                    // While another read is pending, the stream stays open and RequestDone stays
                    // unset.
                    readerOpen = true;
                }
                else
                {
                    // Deserialization errors raised here land in the catch blocks below.
                    rs.ReturnObject = ProcessResponse(rs.MethodCallMessage, rs.byteBuffer.ToArray());
                }
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse response = (HttpWebResponse)ex.Response;
                    HttpStatusCode status = response.StatusCode;
                    rs.ThrownException = ProcessError(status, response, rs.RequestURI);
                }
                else if (!rs.RequestCanceled)
                {
                    rs.ThrownException = new RestTransportException(String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_exception_occured, rs.RequestURI), ex);
                }
            }
            catch (Exception ex)
            {
                if (ex is DeserializerException)
                {
                    rs.ThrownException = ex;
                }
                else
                {
                    rs.ThrownException = new RestTransportException(String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_exception_occured, rs.RequestURI), ex);
                }
            }
            finally
            {
                // This block runs at the end of the stream and on any error; it closes the stream
                // and releases the waiting caller.
                if (!readerOpen)
                {
                    try
                    {
                        responseStream.Close();
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("Request {0}: Problem closing response stream {1}", rs.RequestId, e));
                    }
                    rs.RequestDone.Set();
                }
            }
        }

        /// <summary>
        /// ReadBuffer is reused by the next read, so its first 'read' bytes are copied out before
        /// that read starts.
        /// </summary>
        private void AppendBuffer(List<byte> src, byte[] buffer, int read)
        {
            for (int i = 0; i < read; i++)
            {
                src.Add(buffer[i]);
            }
        }

        /// <summary>
        /// Writes all of PostData on a pool thread; disposing the stream ends the upload.
        /// </summary>
        private static void PostCallback(IAsyncResult asyncResult)
        {
            RequestState state = (RequestState)asyncResult.AsyncState;
            HttpWebRequest request = state.Request;
            try
            {
                using (Stream postStream = request.EndGetRequestStream(asyncResult))
                {
                    postStream.Write(state.PostData, 0, state.PostData.Length);
                }
            }
            catch (Exception ex)
            {
                if (ex is DeserializerException)
                {
                    state.ThrownException = ex;
                }
                else
                {
                    state.ThrownException = new RestTransportException(String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_exception_occured, state.RequestURI), ex);
                }
            }
            finally
            {
                state.PostDone.Set();
            }
        }

        /// <summary>
        /// Called with timedOut true every DEFAULT_TIMEOUT milliseconds while the response is
        /// pending, and with timedOut false when it arrives. On a tick after the caller has
        /// cancelled, it aborts the request, so the pending EndGetResponse or EndRead fails with
        /// the cancellation already recorded.
        /// </summary>
        private static void ScanTimeoutCallback(Object state, bool timedOut)
        {
            RequestState rs = (RequestState)state;
            if (rs != null)
            {
                if (timedOut && rs.RequestCanceled)
                {
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("Request {0}: Cancelling", rs.RequestId));
                    rs.RequestCanceled = true;
                    if (rs.Request != null)
                    {
                        rs.Request.Abort();
                    }
                }
                else if (!timedOut && rs.WaitHandle != null)
                {
                    // Once the response handle has signalled, no further scans are needed.
                    rs.WaitHandle.Unregister(null);
                }
            }
        }

        /// <summary>
        /// No header is added when there is no request or no session id.
        /// </summary>
        protected void SetCSRFHeader(HttpWebRequest request, String jsessionid)
        {
            if (request != null && !String.IsNullOrEmpty(jsessionid))
            {
                request.Headers[Csrf_Header] = jsessionid;
            }
        }

        /// <summary>
        /// Returns the value of the first unexpired JSESSIONID cookie, or null if there is none.
        /// </summary>
        protected String GetJsessionId(CookieCollection cc)
        {
            if (cc != null)
            {
                foreach (Cookie c in cc)
                {
                    if (!c.Expired && JSESSION_STR.Equals(c.Name))
                    {
                        return c.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Parses a raw Cookie header. Example: 'a=1; JSESSIONID=xyz' splits into 'a=1' and '
        /// JSESSIONID=xyz', and trimming the second part and removing the prefix gives 'xyz'.
        /// </summary>
        protected static String GetJsessionId(String cookie)
        {
            if (!String.IsNullOrEmpty(cookie))
            {
                String[] cookies = cookie.Split(new char[] { ';' });
                foreach (String c in cookies)
                {
                    if (!String.IsNullOrEmpty(c) && c.Trim().StartsWith(JSESSION_EQUAL_STR))
                    {
                        return c.Trim().Substring(JSESSION_EQUAL_STR.Length);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This is an empty hook; when an override runs, rs.Request and rs.RequestURI are already
        /// set.
        /// </summary>
        protected virtual void ConfigureRequest(RequestState rs)
        {
        }

        /// <summary>
        /// Checks response for session timeout notification. To be overridden by those proxies who care about authentication.
        /// </summary>
        /// <param name="rs">request state</param>
        /// <throws>TeamRepositoryException if there was a session timeout</throws>
        protected virtual void CheckResponseForAuthentication(RequestState rs)
        {
        }

        /// <summary>
        /// Deserializes the UTF-8 response text into the interface method's declared return type.
        /// </summary>
        protected virtual Object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            Type returnType = ((MethodInfo)mc.MethodBase).ReturnType;
            Object returnObject = Deserializer.DeserializeToDTO(returnType, Encoding.UTF8.GetString(response));

            return returnObject;
        }

        /// <summary>
        /// Disposing the reader closes the error response stream. A body that the deserializer
        /// recognizes as a server exception is returned as that exception; any other body is
        /// embedded in a generic message along with the URI and status.
        /// </summary>
        protected virtual TeamRepositoryException ProcessError(HttpStatusCode status, WebResponse httpWebResponse, string uri)
        {
            using (StreamReader reader = new StreamReader(httpWebResponse.GetResponseStream()))
            {
                String response = reader.ReadToEnd();

                // try to parse the response and see if it is a server error...
                TeamRepositoryException exc = Deserializer.DeserializeTeamRepositoryException(response, uri, (int)status);
                if (exc != null)
                {
                    return exc;
                }

                String message = String.Format(resources.ServiceInterfaceProxyResources.WebRequestInvocationProxy_error_remote_exception, uri, status, response);
                return new TeamRepositoryException(message, uri, (int)status, null, null, null);
            }
        }

        /// <summary>
        /// A GET always gets a '?' appended, even when there are no parameters.
        /// </summary>
        protected virtual void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out string body)
        {
            String baseURI = GenerateUri(mc);
            String parameters = GenerateParameters(mc);
            // query parameters should be added to the url, while form data should be transmitted in
            // the payload
            if (mc.MethodName.StartsWith(GET))
            {
                uri = baseURI + '?' + parameters;
                body = String.Empty;
            }
            else
            {
                uri = baseURI;
                body = parameters;
            }
        }

        /// <summary>
        /// Example: a method 'getItems' on an interface whose RestServiceNameAttribute name is 'S'
        /// gives GetBaseURI() + 'service/S/Items'. Only 'post' and 'get' are stripped; for other
        /// verbs relURI stays null, so the URL ends with the service name and a slash.
        /// </summary>
        protected String GenerateUri(IMethodMessage mc)
        {
            String relURI = null;
            if (mc.MethodName.StartsWith(POST))
            {
                int loc = POST.Length;
                relURI = mc.MethodName.Substring(loc, mc.MethodName.Length - loc);
            }
            else if (mc.MethodName.StartsWith(GET))
            {
                int loc = GET.Length;
                relURI = mc.MethodName.Substring(loc, mc.MethodName.Length - loc);
            }
            return GetBaseURI() + "service/" + EvaluateServiceName(mc) + "/" + relURI;
        }

        /// <summary>
        /// Only a first parameter whose type implements IParameterWrapper contributes. Its public,
        /// non-readonly instance fields become name=value pairs, with null fields omitted and array
        /// fields repeating the key. Example: fields a = 1 and b = {x, y} give
        /// 'a=1&amp;b=x&amp;b=y'. Pair order follows GetFields, which does not guarantee any order.
        /// </summary>
        protected String GenerateParameters(IMethodMessage mc)
        {
            ParameterInfo[] method_params = mc.MethodBase.GetParameters();
            if (method_params.Length == 0)
            {
                return String.Empty;
            }
            Type t = method_params[0].ParameterType;
            if (!typeof(IParameterWrapper).IsAssignableFrom(t))
            {
                return String.Empty;
            }
            Object o = mc.Args[0];
            FieldInfo[] wrapper_params = t.GetFields();
            StringBuilder sb = new StringBuilder();

            foreach (FieldInfo fi in wrapper_params)
            {
                if (!fi.IsStatic && !fi.IsInitOnly)
                {
                    // pick up a value for this param name
                    Type declaredType = fi.FieldType;
                    Object valueObj = fi.GetValue(o);

                    if (valueObj != null)
                    {
                        String encodedKey = EncodeURLPart(fi.Name);

                        if (!declaredType.IsArray)
                        {
                            AppendParameter(declaredType, encodedKey, valueObj, sb);
                        }
                        else
                        {
                            // since .NET has declared the actual param as an array,
                            // this flags a WS method that takes an array of a type
                            // we also assume that no individual element of the array can be null
                            Array actualType = (Array)valueObj;
                            foreach (Object arrayObj in actualType)
                            {
                                if (arrayObj != null)
                                {
                                    AppendParameter(declaredType.GetElementType(), encodedKey, arrayObj, sb);
                                }
                            }
                        }
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Encodes with HttpUtility in UTF-8, which turns spaces into '+'.
        /// </summary>
        protected static String EncodeURLPart(String str)
        {
            return System.Web.HttpUtility.UrlEncode(str, Encoding.UTF8);
        }

        protected static String DecodeURLPart(String str)
        {
            return System.Web.HttpUtility.UrlDecode(str, Encoding.UTF8);
        }

        /// <summary>
        /// A '&amp;' is added before every pair except the first one in the builder.
        /// </summary>
        private static void AppendParameter(Type
            parameterType, String encodedKey, Object valueObj, StringBuilder sb)
        {
            String valueStr = ConvertParameterToString(parameterType, valueObj);

            if (sb.Length != 0)
            {
                sb.Append("&");
            }
            sb.Append(encodedKey).Append('=').Append(EncodeURLPart(valueStr));
        }

        /// <summary>
        /// When the attribute is absent, the service name is TypeName cut at its first comma; a
        /// TypeName without a comma makes Remove throw.
        /// </summary>
        protected static String EvaluateServiceName(IMethodMessage mc)
        {
            Type interfaceDefinition = mc.MethodBase.DeclaringType;
            foreach (Object attribute in interfaceDefinition.GetCustomAttributes(false))
            {
                if (attribute is RestServiceNameAttribute)
                {
                    return ((RestServiceNameAttribute)attribute).Name;
                }
            }
            return mc.TypeName.Remove(mc.TypeName.IndexOf(","));
        }

        /// <summary>
        /// A nested parameter wrapper is sent as JSON text; any other value is sent as its ToString
        /// result.
        /// </summary>
        private static String ConvertParameterToString(Type declaredType, Object valueObj)
        {
            if (valueObj is IParameterWrapper)
            {
                IParameterWrapper wrapper = (IParameterWrapper)valueObj;
                return JSONSerializer.ToJSONString(wrapper);
            }
            return valueObj.ToString();
        }

        /// <summary>
        /// The first argument that is an IProgressMonitor drives progress and cancellation; the
        /// method returns null if no argument is one.
        /// </summary>
        private static IProgressMonitor GetMonitor(IMethodMessage mc)
        {
            foreach (object arg in mc.Args)
            {
                if (arg is IProgressMonitor)
                {
                    return (IProgressMonitor)arg;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Holds everything one call shares between the calling thread and the network callbacks;
    /// values written on pool threads are read by the caller after the matching event is set.
    /// </summary>
    public class RequestState
    {

        /// <summary>
        /// This is the size of each chunk read from the response stream.
        /// </summary>
        public const int BUF_SIZE = 1024;

        /// <summary>
        /// The counter is incremented atomically, so concurrent calls get distinct ids for tracing.
        /// </summary>
        private static int requestIdCounter = 0;

        public int RequestId { get; private set; }

        public IProgressMonitor ProgressMonitor { get; private set; }

        public MethodCallMessageWrapper MethodCallMessage { get; private set; }

        public ManualResetEvent RequestDone { get; private set; }
        public ManualResetEvent PostDone { get; private set; }

        public String RequestURI { get; set; }

        public HttpWebRequest Request { get; set; }

        public byte[] PostData { get; set; }

        public StringBuilder ResponseData { get; set; }

        public Object ReturnObject { get; set; }

        /// <summary>
        /// Returns true if the flag was set or if the progress monitor reports cancellation, so a
        /// cancel on the monitor is seen without any call to the setter.
        /// </summary>
        public bool RequestCanceled
        {
            get
            {
                return requestCancelled || (ProgressMonitor != null && ProgressMonitor.Canceled);
            }
            set
            {
                requestCancelled = value;
            }
        }

        public IAsyncResult AsyncResult { get; set; }

        public RegisteredWaitHandle WaitHandle { get; set; }

        public HttpWebResponse Response { get; set; }

        public Exception ThrownException { get; set; }

        public Stream ResponseStream { get; set; }

        public byte[] ReadBuffer { get; set; }

        /// <summary>
        /// Accumulates all response bytes across reads; Clear does not reset it.
        /// </summary>
        public List<byte> byteBuffer;

        private Boolean requestCancelled;

        public Boolean IsRetry { get; set; }

        // Caller specified data to be passed from BeginXXX to EndXXX
        public Object Data { get; set; }

        public RequestState(MethodCallMessageWrapper callMessage, IProgressMonitor monitor)
        {
            RequestId = Interlocked.Increment(ref requestIdCounter);

            ProgressMonitor = monitor;
            MethodCallMessage = callMessage;
            RequestDone = new ManualResetEvent(false);
            PostDone = new ManualResetEvent(false);

            RequestURI = null;
            Request = null;
            PostData = null;
            ResponseData = new StringBuilder();
            ReturnObject = null;
            requestCancelled = false;
            AsyncResult = null;
            WaitHandle = null;
            Response = null;
            ThrownException = null;
            ResponseStream = null;
            ReadBuffer = new byte[BUF_SIZE];
            byteBuffer = new List<byte>();
            IsRetry = false;
            Data = null;
        }

        /// <summary>
        /// Drops the state's references and closes both events; the state must not be used
        /// afterwards, because waiting on a closed event throws.
        /// </summary>
        public void Clear()
        {
            ProgressMonitor = null;
            MethodCallMessage = null;
            RequestURI = null;
            Request = null;
            PostData = null;
            ResponseData = null;
            ReturnObject = null;
            AsyncResult = null;
            WaitHandle = null;
            Response = null;
            ThrownException = null;
            ResponseStream = null;
            ReadBuffer = null;
            Data = null;

            RequestDone.Close();
            PostDone.Close();
        }
    }
}
