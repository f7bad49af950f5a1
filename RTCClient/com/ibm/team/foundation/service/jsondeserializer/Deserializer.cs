namespace com.ibm.team.foundation.service.jsondeserializer
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Web;

    using com.ibm.team.foundation.core.data;
    using com.ibm.team.foundation.core.status;
    using com.ibm.team.foundation.json;
    using com.ibm.team.foundation.service.resources;
    using com.ibm.team.repository;
    using com.ibm.team.repository.dtos;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Deserializes JSON responses of the repository into DTOs and server exceptions.
    /// </summary>
    public static class Deserializer
    {
        /// <summary>
        /// Deserializes the specified result data in the detected format (JSON or XML)
        /// and creates the corresponding object(s).
        /// </summary>
        /// <param name="expectedType">The type of object that was expected in the result data.</param>
        /// <param name="json">The result data retrieved from the invoked operation.</param>
        /// <returns>An object, or array of objects, constructed from the specified result data.</returns>
        public static Object DeserializeToDTO(Type expectedType, String json)
        {
            ReturnValue deserializedResult = GetResult(json);
            Object obj;
            if (deserializedResult != null)
            {
                if (deserializedResult is ComplexDataArg)
                {
                    ComplexDataArg argument = deserializedResult as ComplexDataArg;
                    obj = argument.Value;
                }
                else if (deserializedResult is ComplexArrayDataArg)
                {
                    ComplexArrayDataArg argument = deserializedResult as ComplexArrayDataArg;
                    IList<Value> array0 = argument.Values;
                    int size = array0 != null ? array0.Count : 0;
                    // expectedType must be an array type whose element type is Value or derives
                    // from it; otherwise GetElementType yields null or the cast to Value[] fails.
                    Value[] array = (Value[])Array.CreateInstance(expectedType.GetElementType(), size);
                    if (array0 != null)
                    {
                        // Every element must fit the element type of the new array, or the copy
                        // throws. When Values is null the result is an empty array.
                        array0.CopyTo(array, 0);
                    }
                    obj = array;
                }
                else if (deserializedResult is PrimitiveDataArg)
                {
                    PrimitiveDataArg argument = deserializedResult as PrimitiveDataArg;
                    bool tmp = false;
                    // Only a string that bool.TryParse accepts (case-insensitive "true"/"false")
                    // is converted; any other BOOLEAN value is returned unchanged.
                    if ("BOOLEAN".Equals(argument.Type) && bool.TryParse(argument.Value as string, out tmp))
                        obj = tmp;
                    else
                        obj = argument.Value;
                }
                else if (deserializedResult is NullDataArg)
                {
                    obj = null;
                }
                //Handle primitive arrays
                else if (deserializedResult is PrimitiveArrayDataArg)
                {
                    PrimitiveArrayDataArg argument = deserializedResult as PrimitiveArrayDataArg;
                    IList<Object> values = argument.Values;
                    IList<int> indices = argument.Indices;
                    int size = indices != null ? indices.Count : 0;
                    // The array length comes from Indices, not Values, because each slot refers to
                    // an entry of Values by position.
                    Array arrayOfPrimitives = (Array)Array.CreateInstance(expectedType.GetElementType(), size);

                    // With null Values the array keeps its default elements but still has one slot
                    // per index.
                    if (values != null)
                    {
                        for (int i = 0; i < size; i++)
                        {
                            int ind = indices[i];
                            // Indices map each output slot to a shared value, e.g. values
                            // ["a","b"] with indices [1,0,1] give ["b","a","b"].
                            arrayOfPrimitives.SetValue(values[ind], i);
                        }
                    }

                    obj = arrayOfPrimitives;
                }
                else
                {
                    // Any ReturnValue subtype not handled above is rejected rather than returned
                    // unchecked.
                    throw newException(String.Format(ServiceInterfaceProxyResources.Deserializer_error_result_unknown_type, deserializedResult.GetType().Name), json);
                }
            }
            else
            {
                throw newException(ServiceInterfaceProxyResources.Deserializer_error_null_returned, json);
            }

            // If we have a result value, make sure it's compatible with the expected type!
            if (obj != null)
            {
                Type resultType = obj.GetType();
                // A converted bool is boxed, so expectedType must be bool or a type assignable
                // from it, such as Object.
                if (!expectedType.IsAssignableFrom(resultType))
                {
                    throw newException(String.Format(ServiceInterfaceProxyResources.Deserializer_error_incompatible_type_returned,
                        expectedType.Name, resultType.Name), json);
                }
            }

            return obj;
        }

        /// <summary>
        /// Convienience method for creating a exception based on the
        /// specified message and JSON data.
        /// The tracer will also record the exception.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        private static DeserializerException newException(String message, String json)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, message);
            if (json != null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, json);
            }
            return new DeserializerException(message, json);
        }


        /// <summary>
        /// Convert a JSON input stream into a .NET object
        /// </summary>
        /// <param name="json"></param>
        /// <param name="envelopeType"></param>
        /// <returns></returns>
        public static object ReadObject(String json, Type envelopeType)
        {
            try
            {
                // 1st try.. does it pass the microsoft requirements?
                json = GetMicrosoftCompliantJson(json);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "-----------");
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, JSONObject.PrettyPrint(json));
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "-----------");
                // The serializer reads bytes, so the text is encoded as UTF-8, which its JSON
                // reader accepts.
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(envelopeType);
                    return serializer.ReadObject(stream);
                }                
            }
            catch (OutOfMemoryException) // If the json input is too big, it will throw a OOM exception
            {
            }

            // Read the JSON into a file
            Stream newInputStream = GetMicrosoftCompliantJsonStream(json);
            // This second pass re-parses the JSON and has ToStream produce a stream instead of a
            // second full string in memory.
            object obj = null;
            String tempStreamPath;
            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(envelopeType);
                obj = serializer.ReadObject(newInputStream);
                // The path is taken from the FileStream so the file written by ToStream can be
                // removed once the serializer has read it.
                tempStreamPath = (newInputStream as FileStream).Name;
                // The file is emptied before closing so its content does not stay on disk if
                // File.Delete fails.
                newInputStream.SetLength(0);
                newInputStream.Close();
                if (!String.IsNullOrEmpty(tempStreamPath))
                    File.Delete(tempStreamPath);
                newInputStream.Dispose();
                return obj;
            }
            finally
            {
                if (newInputStream != null)
                    newInputStream.Dispose();
            }
        }

        /// <summary>
        /// Ensures that the JSON conforms to Microsoft standards
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static Stream GetMicrosoftCompliantJsonStream(String json)
        {

            // Input whose top level is not a JSON object, such as an array, is rejected here.
            JSONObject json0 = JSONObject.ParseAny(new StringReader(json)) as JSONObject;
            if (json0 == null)
            {
                throw newException(ServiceInterfaceProxyResources.Deserializer_error_could_not_parse, json);
            }
            // Unlike the in-memory path, failures while inserting type hints are discarded here,
            // so deserialization proceeds with whatever hints were inserted before the failure.
            try
            {
                InsertQualifiedType(json0);
            }
            catch (Exception)
            {
                // Nothing to do, just eat the Exception
            }
            return json0.ToStream(false);
        }

        /// <summary>
        /// Extracts the ReturnValue object from a JSON string representign a response
        /// </summary>
        /// <param name="json">JSON response from the repository</param>
        /// <returns></returns>
        public static ReturnValue GetResult(String json)
        {
            // Read the JSON into an Envelope
            String message;
            try
            {
                Envelope result = (Envelope)ReadObject(json, typeof(Envelope));
                // A missing Body or Response ends in an exception that the catch below turns into
                // a DeserializerException.
                return result.Body.Response.ReturnValue;
            }
            catch (Exception ex)
            {
                // Record a deserialization problem!
                message = String.Format(ServiceInterfaceProxyResources.Deserializer_error_deserialization_failed, ex);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, message);
                throw new DeserializerException(message, json, ex);
            }
        }

        /// <summary>
        /// Pre process the JSON, but converting all nodes that have _eQualifiedClassName to be "__type": ClassName
        /// http://msdn.microsoft.com/en-us/library/bb412170.aspx
        /// </summary>
        /// <param name="obj"></param>
        private static void InsertQualifiedType(Object obj)
        {
            if (obj is JSONObject)
            {
                InsertQualifiedTypeInJsonObject(obj as JSONObject);
            }
            else if (obj is JSONArray)
            {
                JSONArray jsonArray = obj as JSONArray;
                foreach (Object child in jsonArray)
                {
                    InsertQualifiedType(child);
                }
            }
        }

        private static void InsertQualifiedTypeInJsonObject(JSONObject response)
        {
            String type = response.Get("_eQualifiedClassName") as String;

            if (type != null)
            {
                // Inserted at index 0 because DataContractJsonSerializer only honors a "__type"
                // hint that is the first member of the object.
                response.Insert(0, "__type", GetEquivalentType(type));
            }
            else
            {
                // The qualified class name takes precedence; the repository type name is only
                // consulted when "_eQualifiedClassName" is absent.
                type = response.Get("com.ibm.team.repository.typeName") as String;
                if (type != null)
                {
                    response.Insert(0, "__type", GetEquivalentTypeFromTypeName(type));
                }
            }
            // Recurse into every value, so nested objects and arrays get their own type hints; the
            // "__type" string just inserted is not an object and is skipped.
            foreach (Object obj in response.Values)
            {
                InsertQualifiedType(obj);
            }
        }

        private static String FixURIs(String value)
        {
            // Perform replacement requirements
            // problem - a URI containing '///' failed on the deserialization
            // fix - replace '///' with '//' again
            String fixedValue = value.Replace("///", "//");
            return fixedValue;
        }

        private static String GetEquivalentType(String value)
        {
            value = FixURIs(value);
            int sepIndex = value.LastIndexOf(':');
            if (sepIndex == -1)
                throw newException(String.Format(ServiceInterfaceProxyResources.Deserializer_error_invalid_type_specified, value), null);
            // Swaps "Namespace:Name" into the "Name:Namespace" order of a data contract type hint,
            // splitting at the last colon, e.g. "ns:sub:Widget" becomes "Widget:ns:sub".
            string type = value.Substring(sepIndex + 1);
            return type + ":" + (value.Substring(0, sepIndex));
        }

        private static String GetEquivalentTypeFromTypeName(String value)
        {
            int sepIndex = value.LastIndexOf('.');
            if (sepIndex == -1)
                throw newException(String.Format(ServiceInterfaceProxyResources.Deserializer_error_invalid_type_specified, value), null);
            // Splits at the last dot, e.g. "a.b.Widget" becomes "Widget:a.b"; a name without a dot
            // throws.
            string type = value.Substring(sepIndex + 1);
            return type + ":" + (value.Substring(0, sepIndex));
        }

   
        /// <summary>
        /// Unlike the stream variant, failures while inserting type hints propagate to the caller.
        /// </summary>
        private static String GetMicrosoftCompliantJson(String json)
        {

            JSONObject json0 = JSONObject.ParseAny(new StringReader(json)) as JSONObject;
            if (json0 == null)
            {
                throw newException(ServiceInterfaceProxyResources.Deserializer_error_could_not_parse, json);
            }
            InsertQualifiedType(json0);    
            return json0.ToString(false);
        }


        #region SERVER EXCEPTION DESERIALIZATION
        /// <summary>
        /// Reads the body of a HTTP response into a TeamRepositoryException instance
        /// if possible. This could be a proper XML or JSON document of server status
        /// information, i.e. some representation of an IStatus object (RTC implementation
        /// of the Eclipse class).
        /// <param name="res">Body content of a HTTP response, which could
        /// contain a serialized IStatus object describing a server side problem</param>
        /// <param name="requestURI">The URI that eventually lead to this TeamRepositoryException</param>
        /// <returns>A TeamRepositoryException that encapsulates the server status of
        /// the response body, or <c>null</c> if the body didn't contain valid status data.</returns>
        /// </summary>
        public static TeamRepositoryException DeserializeTeamRepositoryException(String res, String requestURI, int errorCode)
        {
            // Returns null for an empty body, a body that is not a JSON object, or an IOException
            // while parsing; other exceptions reach the caller.
            try
            {
                if (String.IsNullOrEmpty(res))
                {
                    return null;
                }
                JSONObject json = JSONObject.ParseAny(new StringReader(res)) as JSONObject;
                if (json == null)
                {
                    return null;
                }
                return ReadTeamRepositoryException(json, requestURI, errorCode); // read the exception, which could lead to further exceptions when trying to get the nested status data
            }
            catch (IOException)
            {
                return null;
            }
        }

        private static TeamRepositoryException ReadTeamRepositoryException(JSONObject json, String requestURI, int errorCode)
        {
            // first, the error message...
            String errorMessage = json.Get("errorMessage") as String;
            if (errorMessage == null)
            {
                errorMessage = ServiceInterfaceProxyResources.Deserializer_message_unspecified_problem;
            }

            // now ok for a start, if we have some "advise", then use that as TeamRepositoryException data
            OperationData processAdviceData = GetAdviceData(json.Get("errorData") as JSONObject, requestURI);
            JSONObject fullErrorData = json.Get("errorAllData") as JSONObject;
            // Process report data from "errorAllData" is a fallback, used only when "errorData"
            // yielded no advice.
            if (fullErrorData != null && processAdviceData == null)
            {
                processAdviceData = GetAdviceData(fullErrorData.Get("processReportData") as JSONObject, requestURI);
            }

            // any nested status data?
            JSONObject errorStatusData = json.Get("-errorStatusData") as JSONObject;
            JSONObject errorStatus1 = json.Get("-errorStatusData") as JSONObject;
            if (errorStatusData != null)
            {
                JSONArray errorStatusDataChildren = errorStatusData.Get("-children") as JSONArray;
                if (errorStatusDataChildren != null)
                {
                    // iterate child status data looking for a cause
                    foreach (JSONObject childStatusData in errorStatusDataChildren)
                    {
                        if (childStatusData != null)
                        {
                            JSONObject childException = childStatusData.Get("-exception") as JSONObject;
                            if (childException != null)
                            {
                                JSONObject nestedError = childException.Get("nestedError") as JSONObject;
                                if (nestedError != null)
                                {
                                    // Causes found in child status data are only traced; they are
                                    // not attached to the resulting exception.
                                    TeamRepositoryException causeFromData = ReadTeamRepositoryException(nestedError, requestURI, 0);
                                    if (causeFromData != null)
                                    {
                                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, causeFromData.Message);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // do we have additional C/S version mismatch data as nested "error data"?
            ClientServerVersionMismatchData versionMismatchData = GetClientServerVersionMismatchData(
                    json.Get("errorData") as JSONObject, requestURI);

            // read optional deserialization data
            JSONObject errorDataJSON = json.Get("errorData") as JSONObject;

            // is the error code part of the serialized data?
            String errorCodeString = json.Get("errorCode") as String;
            if (errorCodeString != null)
            {
                // A code in the JSON overrides the errorCode argument when it parses; nested
                // errors are read with 0 as their default.
                try
                {
                    // Only FormatException is caught; a numeric string outside the int range
                    // raises OverflowException to the caller.
                    errorCode = int.Parse(errorCodeString);
                }
                catch (FormatException)
                {
                    // nothing we can do about this, just fall back to the provided error code (which could be 0)
                }
            }

            String errorStackTrace = null;
            JSONArray errorTrace = json.Get("errorTrace") as JSONArray;
            if (errorTrace != null)
            {
                errorStackTrace = errorTrace.ToString(true);
            }

            TeamRepositoryException nestedException = null;
            JSONObject nestedError1 = json.Get("nestedError") as JSONObject;
            if (nestedError1 != null)
            {
                // read the nested server error as the inner exception
                nestedException = ReadTeamRepositoryException(nestedError1, requestURI, 0);
            }

            // create the status instance
            String errorClass = json.Get("errorClass") as String;
            TeamRepositoryException result = new TeamRepositoryException(errorMessage, requestURI, errorCode, errorStackTrace, errorClass, nestedException);
            if (processAdviceData != null)
            {
                result.ProcessAdvise = new OperationData[] { processAdviceData };
            }
            if (versionMismatchData != null)
            {
                result.VersionMismatchData = versionMismatchData;
            }

            // set additional SDK deserialization client-side data if available 
            if (errorDataJSON != null)
            {
                result.ErrorData = errorDataJSON;
            }

            // The raw status object is attached as-is, independent of the child causes traced
            // above.
            if (errorStatus1 != null)
            {
                result.ErrorStatusData = errorStatus1;
            }
            return result;
        }

        private static ClientServerVersionMismatchData GetClientServerVersionMismatchData(JSONObject errorData, String requestURI)
        {

            if (errorData != null)
            {
                // extract additional data for C/S version mismatch
                String clientVersion = GetStringValue(errorData, "clientVersion");
                String serverVersion = GetStringValue(errorData, "serverVersion");
                String downloadURL = GetStringValue(errorData, "uri");
                // if we have proper values, then this is the data we're looking for
                if (String.IsNullOrEmpty(clientVersion) || String.IsNullOrEmpty(serverVersion) || String.IsNullOrEmpty(downloadURL))
                {
                    return null;
                }
                else
                {
                    return new ClientServerVersionMismatchData(requestURI)
                    {
                        ClientVersion = clientVersion,
                        ServerVersion = serverVersion,
                        DownloadURL = downloadURL,
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves "GenericOperation" data from the provided JSON representation.
        /// <param name="errorData">The JSON object to read advice data from, or <c>null</c>.</param>
        /// </summary>
        private static OperationData GetAdviceData(JSONObject errorData, String requestURI)
        {
            if (errorData != null)
            {
                // Severity comes from GetSeverity, which always yields OK, so all advice built
                // here carries OK.
                GenericOperation result = new GenericOperation(requestURI, GetSeverity(errorData), GetStringValue(errorData, "name"));
                // get report info advice for the "main" data first
                JSONArray reportInfos = errorData.Get("internalReportInfos") as JSONArray;
                if (reportInfos != null && reportInfos.Count > 0)
                {
                    // The description of the main data is passed as read and can be null, whereas
                    // nested reports below go through GetStringValue and fall back to UNKNOWN.
                    GetAdviceData(result, errorData.Get("description") as String, reportInfos, requestURI);
                }
                // now recursively look for report data in additional report infos
                List<JSONObject> additionalReports = new List<JSONObject>();
                // The whole tree of nested reports is flattened first, so reports at every depth
                // contribute advice, in depth-first order.
                GetInternalReports(errorData, additionalReports);
                foreach (JSONObject additionalData in additionalReports)
                {
                    JSONArray additionalReportInfos = additionalData.Get("internalReportInfos") as JSONArray;
                    if (additionalReportInfos != null && additionalReportInfos.Count > 0)
                    {
                        GetAdviceData(result, GetStringValue(additionalData, "description"), additionalReportInfos, requestURI);
                    }
                }
                // any advise?
                return result.HasAdvises ? result : null;
            }
            return null;
        }

        /// <summary>
        /// Retrieves "ReportInfo" advices from the provided JSON array.
        /// A valid <c>JSONObject</c> retrieved from the "GenericOperationData" JSON object
        /// should be supplied to this method.
        /// <param name="operation">The GenericOperation that will hold the nested report infos.</param>
        /// <param name="description">Description of the report infos.</param>
        /// <param name="rInfo">The JSON array object that contains the report infos.</param>
        /// </summary>
        private static OperationData GetAdviceData(GenericOperation operation, String description, JSONArray rInfo, String requestURI)
        {

            // Entries that are not JSON objects are skipped; each object adds one advice whose
            // Reason is the shared description.
            foreach (Object m in rInfo)
            {
                JSONObject child = m as JSONObject;
                if (child != null)
                {
                    operation.AddAdvise(new SubOperationData(requestURI)
                    {
                        ID = GetStringValue(child, "identifier"),
                        Severity = GetSeverity(child),
                        Message = GetStringValue(child, "summary"),
                        Problem = GetStringValue(child, "description"),
                        Data = child.Get("data") as String,
                        Reason = description,
                    });
                }
            }
            return operation;
        }

        /// <summary>
        /// Retrieves "internalNestedReport" objects from the provided JSON object.
        /// A valid <code>JSONObject</code> retrieved from the "errorData" JSON object
        /// should be supplied to this method.
        /// <param name="data">The JSON object to read "internalNestedReport" from.</param>
        /// <param name="reportList">An empty list that will hold the retrieved "internalNestedReport" objects if any retrieved.</param>
        /// </summary>
        private static void GetInternalReports(JSONObject data, ICollection<JSONObject> reportList)
        {
            if (data != null)
            {
                JSONArray additionalReports = data.Get("internalNestedReports") as JSONArray;
                if (additionalReports != null)
                {
                    foreach (Object m in additionalReports)
                    {
                        // Non-object entries are skipped. Each report is added before its own
                        // nested reports, so parents precede their children in the list.
                        if (m is JSONObject)
                        {
                            reportList.Add((JSONObject)m);
                            // The list is never cleared here, so callers must pass an empty list
                            // to get only this subtree.
                            GetInternalReports((JSONObject)m, reportList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a EMF value out of a JSON object.
        /// <param name="json">JSONObject, could be <c>null</c>.</param>
        /// <param name="key">The nam,e of the node to get the value from.</param>
        /// </summary>
        private static String GetStringValue(JSONObject json, String key)
        {
            String value = null;
            if (json != null)
            {
                value = json.Get(key) as String;
            }
            // A missing key, a null object, a non-string value and an empty string all yield
            // UNKNOWN, so callers never receive null or empty from this method.
            return String.IsNullOrEmpty(value) ? ServiceInterfaceProxyResources.UNKNOWN : value;
        }

        /// <summary>
        /// Gets the Severity of the JSON advice element being deserialized.
        /// <param name="status">The IStatus JSON object to get a Severity from, could be null.</param>
        /// <returns>Always OK.</returns>
        /// </summary>
        private static Severity GetSeverity(JSONObject status)
        {
            // The status argument is ignored.
            return Severity.OK;
        }
        #endregion SERVER EXCEPTION DESERIALIZATION

    } // End of Deserializer class

    /// <summary>
    /// A Deserialization Exception class for the Client SDK. 
    /// </summary>
    [Serializable]
    public class DeserializerException : com.ibm.team.foundation.core.exception.CoreException
    {
        private readonly string jsonString;

        /// <summary>
        /// Constructs an instance of <code>DeserializerException</code>.
        /// </summary>
        /// <remarks><para><code>DeserializerException</code> objects wrap occurrences
        /// of problems serializer JSON during server side processing, and should only
        /// ever occur when using the web client. This class is analogous to the server
        /// side class <code>teamRepoException.DeserializerException</code>.</para></remarks>
        public DeserializerException(string message, string jsonString, Exception innerException) : base(new com.ibm.team.foundation.core.status.Status(com.ibm.team.foundation.core.status.Severity.ERROR, message), innerException)
        {
            // Kept so Details can show the JSON that failed; may be null when the failure had no
            // input text.
            this.jsonString = jsonString;
        }

        /// <summary>
        /// Constructs an instance of <code>DeserializerException</code> without
        /// an inner exception.
        /// </summary>
        /// <remarks><para><code>DeserializerException</code> objects wrap occurrences
        /// of problems serializer JSON during server side processing, and should only
        /// ever occur when using the web client. This class is analogous to the server
        /// side class <code>teamRepoException.DeserializerException</code>.</para></remarks>
        public DeserializerException(string message, string jsonString) : this(message, jsonString, null)
        {
        }

        /// <returns>the JSON snippet that could not be de-serialized (if available).</returns>
        public String JsonString
        {
            get { return jsonString; }
        }

        /// <summary>
        /// Retrieve a list of details of this exception.
        /// The details typically contain additional information that has been
        /// gathered at the place where the exception has been triggered.
        /// <c>null</c> if no additional information is available.
        /// </summary>
        public override com.ibm.team.foundation.core.exception.ExceptionDetail[] Details
        {
            get
            {
                // No detail section is produced for a null or empty JSON string, and Details is
                // then null.
                if (!String.IsNullOrEmpty(jsonString))
                {
                    return new com.ibm.team.foundation.core.exception.ExceptionDetail[]
                    {
                        new com.ibm.team.foundation.core.exception.ExceptionDetail(ServiceInterfaceProxyResources.DeserializerException_section_json, jsonString)
                    };
                }
                return null;
            }
        }

    } // end DeserializerException class
} // End of namespace: com.ibm.team.foundation.service.jsondeserializer
