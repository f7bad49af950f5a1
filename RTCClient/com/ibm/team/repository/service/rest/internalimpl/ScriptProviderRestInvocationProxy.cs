/*
 * Remoting proxy for the workitem script provider service. The URI is built from the base URI, the
 * service path and the call's generated query parameters. Requests are sent without a body, with
 * text/plain content and Accept headers. The returned bytes are decoded as UTF-8 into a string.
 */
using System;
using System.Text;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Xml.Serialization;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common.exception;
namespace com.ibm.team.repository.service.rest.internalimpl
{
	public class ScriptProviderRestInvocationProxy : RepositoryRestInvocationProxy
	{
        private static readonly Encoding EncodingUtf8 = Encoding.UTF8;

        /// <summary>
        /// Creates a new proxy instance and returns its transparent proxy typed as T.
        /// </summary>
        public static T CreateServerRestProxy<T>(com.ibm.team.repository.common.ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
		{
            ScriptProviderRestInvocationProxy reqProxy = new ScriptProviderRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
			Object proxy = reqProxy.GetTransparentProxy();
			return (T) proxy;
        }

        internal ScriptProviderRestInvocationProxy(Type myType, com.ibm.team.repository.common.ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer)
		{
		}

        protected override void ConfigureRequest(RequestState rs)
        {
            // The base configuration runs first, so both text/plain values set afterwards take
            // precedence.
            base.ConfigureRequest(rs);
            HttpWebRequest hReq = rs.Request;
            hReq.ContentType = "text/plain";
            hReq.Accept = "text/plain";
        }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            String scriptProviderServiceURI = BuildRestGenerateUri(mc);
            string parameterstr = GenerateParameters(mc);
            // The '?' is always appended. For example, parameters "a=1" give
            // ".../IScriptProviderService?a=1", and an empty parameter string leaves a trailing
            // '?'.
            uri = scriptProviderServiceURI + '?' + parameterstr;
            body = string.Empty;
        }

        protected string BuildRestGenerateUri(IMethodMessage mc)
        {
            return GetBaseURI() + "service/com.ibm.team.workitem.service.internal.rest.IScriptProviderService";
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            // The result is always a string, whatever return type the called interface method
            // declares.
            return Encoding.UTF8.GetString(response);
        }
    }
}
