/*
 * Maps interface methods named get... or post... onto REST calls. The prefix is stripped to form
 * the last path segment, and the service path comes from a RestServiceNameAttribute or from the
 * interface's type name. Get calls put their parameters in the query string, while other calls
 * send them as the body. Replies are read as UTF-8 JSON, optionally wrapped in the prefix and
 * suffix of a CustomEnvelopeAttribute, and deserialized into the method's return type.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System;
using System.Reflection;
using com.ibm.team.foundation.service;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;

using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service.jsondeserializer;
using System.Text;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class BuildRestInvocationProxy : RepositoryRestInvocationProxy
    {
        
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            BuildRestInvocationProxy invocationProxy = new BuildRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object transparentProxy = invocationProxy.GetTransparentProxy();
            return (T)transparentProxy;
        }

        internal BuildRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository,acquireCookieContainer) {  }

        /// <summary>
        /// A name starting with "get" sends its parameters in the query string with an empty body.
        /// Every other name sends them as the body on the bare URI.
        /// </summary>
        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            string baseuri = BuildRestGenerateUri(mc);
            string bodyContents = GenerateParameters(mc);
            if (mc.MethodName.StartsWith("get"))
            {
                uri = baseuri + '?' + bodyContents;
                body = string.Empty;
            }
            else
            {
                uri = baseuri;
                body = bodyContents;
            }
        }


        protected override string GetContentType()
        {
            return "text/json";
        }

        /// <summary>
        /// This method is declared without override, so it hides the base method; calls made in
        /// this class reach this version. For non-get calls, everything up to and including the
        /// first '=' is dropped and the rest is URL-decoded, so p=%7B%7D becomes {}. When no '='
        /// exists, IndexOf gives -1, and the whole string is decoded.
        /// </summary>
        protected string GenerateParameters(IMethodMessage mc)
        {
            string methodName = mc.MethodName;

            if (methodName.StartsWith("get"))
            {
                return base.GenerateParameters(mc);     
            }
            else
            {               
                string parms = base.GenerateParameters(mc);
                parms = parms.Substring(parms.IndexOf("=") + 1);
                return DecodeURLPart(parms);
            }
        }

        /// <summary>
        /// For example, postStart on a service named S gives base/S/Start. A name with neither
        /// prefix leaves reqType null, which concatenates as nothing and leaves a trailing slash.
        /// </summary>
        protected string BuildRestGenerateUri(IMethodMessage mc)
        {
            string reqType = null;

            if (mc.MethodName.StartsWith("post"))
            {
                int plength = "post".Length;
                reqType = mc.MethodName.Substring(plength, mc.MethodName.Length - plength);
            }
            else if (mc.MethodName.StartsWith("get"))
            {
                int glength = "get".Length;
                reqType = mc.MethodName.Substring(glength, mc.MethodName.Length - glength);
            }
            
            String repoPath = GetBaseURI();

            return repoPath + EvaluateServiceName(mc) + "/" + reqType;
        }

        protected static string EvaluateServiceName(IMethodMessage mc)
        {
            foreach (object attrb in mc.MethodBase.GetCustomAttributes(false))
            {
                if (attrb is RestServiceNameAttribute)
                {
                    return ((RestServiceNameAttribute)attrb).Name;
                }
            }
            // Without the attribute, the assembly-qualified TypeName is cut at its first comma,
            // which leaves only the namespace-qualified type name.
            return mc.TypeName.Remove(mc.TypeName.IndexOf(","));
        }

        /// <summary>
        /// Takes the first CustomEnvelopeAttribute found. Both outputs stay null when none is
        /// present.
        /// </summary>
        protected static void GetEnvelopSuffixPrefix(IMethodMessage mc, out string prefix, out string suffix)
        {
            prefix = null;
            suffix = null;
            foreach (object attrb in mc.MethodBase.GetCustomAttributes(false))
            {
                if (attrb is CustomEnvelopeAttribute)
                {
                    prefix = ((CustomEnvelopeAttribute)attrb).Prefix;
                    suffix = ((CustomEnvelopeAttribute)attrb).Suffix;
                    break;
                }
            }
        }

        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            Type returnType = ((MethodInfo)mc.MethodBase).ReturnType;

            string jsonResult = System.Text.Encoding.UTF8.GetString(response);
            // Every occurrence of these words anywhere in the text, in keys and values alike, is
            // renamed before deserialization, so the return types see the renamed spellings.
            jsonResult = jsonResult.Replace("modifiedBy", "m_difiedBy");
            jsonResult = jsonResult.Replace("details", "d_tails");
            string prefix = null;
            string suffix = null;
            
            GetEnvelopSuffixPrefix(mc, out prefix, out suffix);

            // The envelope is applied only when both the prefix and the suffix are non-empty.
            if (!string.IsNullOrEmpty(prefix) && !string.IsNullOrEmpty(suffix))
            {
                jsonResult = jsonResult.Insert(0, prefix) + suffix;  
            }

            // An empty reply without an envelope yields null and skips deserialization.
            if (string.IsNullOrEmpty(jsonResult))
            {
                return null;
            }

            return Deserializer.ReadObject(jsonResult, returnType);
        }


    }
}
