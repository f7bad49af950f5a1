/*
 * Uploads a local file as a multipart form post to the attachment REST service and extracts an
 * identifier from the HTML reply. CreateServerRestProxy wraps an instance in a transparent proxy,
 * and the overrides below supply the request address, the request body and the parsing of the
 * reply. The file path comes from the fields of the call's third argument. Calls that do not have
 * exactly three arguments produce no body.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Remoting.Messaging;
using System.Net;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;
using System.IO;
using System.Collections.Specialized;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.service.jsonserializer;
using System.IO.Compression;
using com.ibm.team.foundation.service.jsondeserializer;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class AttachmentRestInvocationProxy : RepositoryRestInvocationProxy
    {
        /// <summary>
        /// Returns a transparent proxy typed as the service interface T; calls made on it are
        /// routed into this proxy's message handling.
        /// </summary>
        public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
        {
            AttachmentRestInvocationProxy invocationProxy = new AttachmentRestInvocationProxy(typeof(T), repository, acquireCookieContainer);
            object transparentProxy = invocationProxy.GetTransparentProxy();
            return (T)transparentProxy;
        }

        private static readonly Encoding EncodingUtf8 = Encoding.UTF8;
        internal AttachmentRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
            : base(myType, repository, acquireCookieContainer) { }

        /// <summary>
        /// Keeps every header that the base sets and only narrows Accept to HTML, which matches the
        /// HTML page that ProcessResponse parses.
        /// </summary>
        protected override void ConfigureRequest(RequestState rs)
        {
            base.ConfigureRequest(rs);

            HttpWebRequest request = rs.Request;
            request.Accept = "text/html";
        }

        /// <summary>
        /// The encoded parameters go into both the query string and the body argument.
        /// GenerateBodyContents then ignores that body and sends the file bytes instead.
        /// </summary>
        protected override void EvaluateUriAndParameters(IMethodMessage mc, out string uri, out string body)
        {
            string baseuri = BuildRestGenerateUri(mc);
            string bodyContents = GenerateParameters(mc);
            uri = baseuri + '?' + bodyContents;
            body = bodyContents;
        }

        protected override byte[] GenerateBodyContents(MethodCallMessageWrapper wrapper, string body)
        {
            return GenerateMultiPartBodyFile(wrapper);
        }

        protected string BuildRestGenerateUri(IMethodMessage mc)
        {
            return GetBaseURI() + "service/com.ibm.team.workitem.service.internal.rest.IAttachmentRestService/";
        }

        /// <summary>
        /// This boundary must match the one that GenerateMultiPartBodyFile writes around the file,
        /// or the server cannot split the parts.
        /// </summary>
        protected override string GetContentType()
        {
            return "multipart/form-data; boundary=---------------------------9849436581144108930470211272";
        }
        /// <summary>
        /// Two reply shapes are recognized. In a "File Upload Response" reply, the text between the
        /// first colon and the first comma is returned; for example, a colon at index 10 and a
        /// comma at index 20 yield characters 11 through 19. Any other reply returns null.
        /// </summary>
        protected override object ProcessResponse(IMethodMessage mc, byte[] response)
        {
            String ret = System.Text.Encoding.UTF8.GetString(response);

            if (ret.Contains("File Upload Response"))
            {
                int start = ret.IndexOf(":") + 1;
                int end = ret.IndexOf(",");
                string UUID = ret.Substring(start, (end - start));
                return UUID;
            }
            else if (ret.Contains("uuid") && ret.Contains("</textarea></body></html>"))
            {
                // Adding 8 skips the eight characters of the "files": marker itself.
                int start = ret.IndexOf("\"files\":") + 8;
                // Subtracting 1 drops the single character just before the closing tags.
                int end = ret.IndexOf("</textarea></body></html>")-1;
                string UUID = ret.Substring(start, (end - start));
                return UUID;
            }
            return null;
        }

        /// <summary>
        /// Builds the whole multipart body in memory, in this order: a boundary header naming the
        /// file, the raw file bytes, then the closing boundary. Any failure is traced at Error
        /// level and rethrown unchanged.
        /// </summary>
        private byte[] GenerateMultiPartBodyFile(IMethodMessage message)
        {
            int inputParmCnt = message.ArgCount;
           
            try
            {
                if (inputParmCnt == 3)
                {
                    string filePath = this.GetAdditionalParameterValue(message);
                    System.Collections.Specialized.NameValueCollection Params = new System.Collections.Specialized.NameValueCollection();
                    Params.Add("name", "uploadFileInput");
                    string fileName = System.IO.Path.GetFileName(filePath);
                    // Falls back to the full path when GetFileName yields nothing, for example for
                    // a path that ends in a directory separator.
                    Params.Add("filename", !String.IsNullOrEmpty(fileName) ? fileName : filePath);

                    System.IO.Stream formDataStream = new System.IO.MemoryStream();
                    string headerTemplate = String.Format("--{0}\r\nContent-Disposition: form-data; name=\"uploadFileInput\"; filename=\"{1}\";\r\nContent-Type: {2}\r\n\r\n",
                        "---------------------------9849436581144108930470211272", Params["filename"], "text/html");
                    var headerbytes = EncodingUtf8.GetBytes(headerTemplate);
                    formDataStream.Write(headerbytes, 0, headerbytes.Length);

                    // read all bytes from the file to send
                    FileStream inFile = new FileStream(filePath, System.IO.FileMode.Open, FileAccess.Read);
                    byte[] buffer = new Byte[4096];
                    int bytesRead = 0;
                    // Copies the file in chunks of up to 4096 bytes. Read returns 0 only at the
                    // end of the file.
                    while ((bytesRead = inFile.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        formDataStream.Write(buffer, 0, bytesRead);
                    }
                    inFile.Close();

                    byte[] endMarkerBytes = EncodingUtf8.GetBytes("\r\n-----------------------------9849436581144108930470211272--\r\n");
                    formDataStream.Write(endMarkerBytes, 0, endMarkerBytes.Length);

                    // Rewinds the stream so that the following Read copies it from its first byte.
                    formDataStream.Position = 0;

                    byte[] formData = new Byte[formDataStream.Length];
                    formDataStream.Read(formData, 0, formData.Length);
                    formDataStream.Close();
                    return formData;
                }
            }
            catch (Exception x)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Generating MultiPartBodyFile " + x.Message);
                throw;
            }
         
            return null;
        }


        /// <summary>
        /// Reads the third call argument. If its declared type implements IParameterWrapper, the
        /// values of its writable instance fields are converted to strings and joined with no
        /// separator, skipping nulls and arrays. A wrapper whose single string field holds a path
        /// therefore yields that path. The result is empty when the method has fewer than three
        /// parameters or the type is not a wrapper.
        /// </summary>
        private string GetAdditionalParameterValue(IMethodMessage mc)
        {
            ParameterInfo[] pis = mc.MethodBase.GetParameters();
            if (pis.Length < 3)            
                return String.Empty;
            
            Type mType = pis[2].ParameterType;

            if (!(typeof(IParameterWrapper).IsAssignableFrom(mType))) return String.Empty;

            object parms = mc.Args[2];

            FieldInfo[] parmFields = mType.GetFields();

            StringBuilder parmsBuild = new StringBuilder();

            foreach (FieldInfo fi in parmFields)
            {
                // Static and readonly fields are left out; only writable instance fields
                // contribute.
                if (!fi.IsStatic && !fi.IsInitOnly)
                {
                    Type valueType = fi.FieldType;
                    object valueObj = fi.GetValue(parms);

                    if (valueObj != null && !valueType.IsArray)
                    {
                        string strngParam = ConvertParameterToString(valueObj);
                        parmsBuild.Append(strngParam);
                    }
                }
            }

            return parmsBuild.ToString();
        }

        /// <summary>
        /// Nested wrappers become JSON text, and any other value uses its ToString.
        /// </summary>
        private static string ConvertParameterToString(object valueObj)
        {

            if (valueObj is IParameterWrapper)
            {
                return JSONSerializer.ToJSONString((IParameterWrapper)valueObj);
            }

            return valueObj.ToString();
        }

    }
}
