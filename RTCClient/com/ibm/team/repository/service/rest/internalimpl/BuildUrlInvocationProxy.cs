/*
 * Variant of the build REST proxy that places a parameter value in the URL path. The URI is the
 * base path plus the service name, then '/' and everything after the first '=' of the generated
 * parameters. The body is always empty. Response parsing is inherited unchanged.
 */
using System;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using com.ibm.team.foundation.service;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    /// <summary>
    /// Basically the same as the BuildRestInvocationProxy (just a little shortcut for the URL)
    /// </summary>
    public class BuildUrlInvocationProxy : BuildRestInvocationProxy
    {
        
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            BuildUrlInvocationProxy invocationProxy = new BuildUrlInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object transparentProxy = invocationProxy.GetTransparentProxy();
            return (T)transparentProxy;
        }

        internal BuildUrlInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository,acquireCookieContainer) {  }

        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            string baseuri = BuildRestGenerateUri(mc);
            string bodyContents = GenerateParameters(mc);
            uri = baseuri + '/' + bodyContents.Substring(bodyContents.IndexOf('=')+1);
            body = string.Empty;
        }

        /// <summary>
        /// Hides the parent's version, so the EvaluateUriAndParameters above builds a URI with no
        /// method-name segment. For example, service S with parameters rendered as id=42 gives
        /// base/S/42.
        /// </summary>
        protected string BuildRestGenerateUri(IMethodMessage mc)
        {
            String repoPath = GetBaseURI();

            return repoPath + BuildRestInvocationProxy.EvaluateServiceName(mc);
        }
   
    }
}
