namespace com.ibm.team.foundation.service.jsondeserializer
{
    using System;
    using System.Reflection;
    using System.Runtime.Serialization.Json;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.IO;
    using System.Collections;

    using com.ibm.team.repository.dtos;
    using com.ibm.team.foundation.service.resources;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.foundation.json; 

    /***********************************************************
     * Class: RegExDeserializer
     * Description: The deserializer for the JSON data
     ***********************************************************/
	public static partial class RegExDeserializer
    {
        private static MatchEvaluator unescapeEscapequote = delegate(Match target)
        {
            // For an escaped apostrophe \'
            // We need to unescape the apostrophe since the json string will be a string surrounded by apostrophes
            // and internal apostrophes were escapes i.e. attr="value" will be json'a href=\"attr=\"value\"\"'
            String escape = target.Value;
            if (escape.Contains("\\'"))
                return UnescapeApostrophes(escape);
            // A hex escape \xNN becomes the unicode escape \u00NN
            if (escape.Contains("\\x"))
                return escape.Replace("x", "u00");
            // Any other unknown escape keeps its backslash as a literal backslash
            return escape.Replace("\\", "\\\\");
        
        };
        private static MatchEvaluator escapeFillers = delegate(Match match)
        {
            String replacement = match.Value;
            replacement = replacement.Replace("{", "\\u007B");
            replacement = replacement.Replace("}", "\\u007D");
            replacement = replacement.Replace("[", "\\u005B");
            replacement = replacement.Replace("]", "\\u005D");
             // The leading [^\\] stops an escaped backslash followed by a letter (\\q) from being
             // read as an unknown escape.
             replacement = Regex.Replace (replacement, @"[^\\]\\[^""\\/bfnrtu]", unescapeEscapequote);
            return replacement;
        };

        /// <summary>
        /// Deserializes the specified result data in the detected format (JSON or XML)
        /// and creates the corresponding object(s).
        /// </summary>
        /// <param name="expectedType">The type of object that was expected in the result data.</param>
        /// <param name="json">The result data retrieved from the invoked operation.</param>
        /// <returns>An object, or array of objects, constructed from the specified result data.</returns>
        public static Object DeserializeToDTO(Type expectedType, String json)
        {
            // A null result throws. NullDataArg returns null and skips the type check below.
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
                    // expectedType must be an array type whose element type derives from Value. A
                    // null or empty Values list yields a zero-length array.
                    Value[] array = (Value[])Array.CreateInstance(expectedType.GetElementType(), size);
                    if (array0 != null)
                    {
                        array0.CopyTo(array, 0);
                    }
                    obj = array;
                }
                else if (deserializedResult is PrimitiveDataArg)
                {
                    PrimitiveDataArg argument = deserializedResult as PrimitiveDataArg;
                    obj = argument.Value;
                }
                else if (deserializedResult is NullDataArg)
                {
                    obj = null;
                }
                else
                {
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
            // This only builds the exception, so callers must throw it. The JSON is traced only
            // when it is not null.
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, message);
            if (json != null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, json);
            }
            return new DeserializerException(message, json);
        }
        /// <summary>
        /// Extracts the ReturnValue object from a JSON string representign a response
        /// </summary>
        /// <param name="json">JSON response from the repository</param>
        /// <returns></returns>
        public static ReturnValue GetResult(String json)
        {
            // Every failure here is traced as a warning and rethrown as DeserializerException with
            // the json as it stood. That includes a null json, a missing Body or Response, or an
            // error in InsertType.
            try
            {
                // Perform various manipulations on the JSON string in order to prepare it
                // for deserialization into an Envelope
                json = InsertType(json);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "-----------");
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, JSONObject.PrettyPrint(json));
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "-----------");
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Envelope));
                    Envelope result = (Envelope)serializer.ReadObject(stream);
                    return result.Body.Response.ReturnValue;

                }
            }
            catch (Exception ex)
            {
                // Record a deserialization problem!
                String message = String.Format(ServiceInterfaceProxyResources.Deserializer_error_deserialization_failed, ex);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, message);
                throw new DeserializerException(message, json, ex);
            }
        }

        /*
         * Unescapes the '\'' in the json data using the replace().
        */
        private static String UnescapeApostrophes(String json)
        {
            String parsedString = json.Replace("\\'", "'");
            return parsedString;
        }

        private static String FixURIs(String json)
        {
            // Perform replacement requirements
            // problem - an escaped URI containing '///' failed on the deserialization
            // fix - replace '///' with '//' again
            String parsedJson = json.Replace("\\/\\/\\/", "\\/\\/");
            return parsedJson;
        }

        /// <summary>
        /// True when '[' comes before the next '{' from start, or when no '{' remains. Example:
        /// a[b{ gives true, and a{b[ gives false.
        /// </summary>
        private static bool IsSquareBracketFirst(String currentobj, int start)
        {
            int ais = currentobj.IndexOf('[', start);
            int ois = currentobj.IndexOf('{', start);
            if (ois == -1)
            {
                return true;
            }
            else if (ois > ais && ais != -1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Adds a "__type" member to each object that holds its own _eQualifiedClassName, so
        /// derived DTOs can be built.
        /// </summary>
        private static String InsertType(string json)
        {
            // Perform replacement requirements

            // Replace control codes only if inside of a pair of quotes
            // 0x7B ({), 0x7D (}), 0x5B ([), 0x5D (])
            json = Regex.Replace(json, "\"(\\\\.|[^\\\"\\\\])*\"", escapeFillers);
            // problem - deserialization failed while detecting the type tag for complex dto e.g. 'UpdateResult
            // fix - insert the type into the json string so the deserializer can pick it up
            Regex rxComplexType = new Regex("\\{[^\\:]*\\:");
            int start = 0;
            while (true)
            {
                // Searching from start + 1 moves past the previous object's brace. Because the
                // inserted text holds no raw braces, it never causes a rematch. A brace at index 0
                // is never matched.
                Match mCurrent = rxComplexType.Match(json, start + 1);
                // Reached the end of the string.
                if (mCurrent.Value == String.Empty)
                    break;
                start = mCurrent.Index;
                // Example: {"a": gives "a":, which IndexOf finds right after the brace. That is
                // where the type is inserted.
                string currentObjectName = mCurrent.Value.Trim(new char[] { ',', '{' });
                int currentObjectIndex = json.IndexOf(currentObjectName, mCurrent.Index);
                if (currentObjectIndex != -1)
                {
                    // Fundamentals:
                    // "_eQualifiedClassName\":\"com.ibm.team.repository.common-\
                    // /ns/metadata/2.1/com.ibm.team.repository.common/IAuditRecordHandle\"},
                    // 1. find the _eQualifiedClassName using the following criteria
                    //  a. All internal objects must be searched first for an
                    //     _eQualifiedClassName
                    //  b. the _eQualifiedClassName must belong to the current object and not another
                    //     (appears first alphabetically)
                    //  c. Children SquareBracket objects must not have precedence over
                    //     children bracket objects.
                    // As it scans through the internal objects, it creates a string
                    // up to the end of the first match it finds, so it can properly substring the
                    // " nested" classnames
                    //
                    // Use regular expressions to look for the pattern, substring it out so
                    // the string looks like 'IAuditRecordHandle:common/ns/metadata/2.1/com.ibm.team.repository.common'
                    // and insert it into the previous string right after the first '{' so that it
                    // properly sets the type for that object
                    Regex rxComplexObj = new Regex("\\{(?>[^{}]+|\\{(?<DEPTH>)|\\}(?<-DEPTH>))*(?(DEPTH)(?!))\\}");
                    // Balancing groups push DEPTH on each inner '{' and pop it on each '}'. The
                    // conditional fails while any remain open, so this yields the current object
                    // through its matching brace.
                    string currentobj = rxComplexObj.Match(json, mCurrent.Index).Value;

                    String foundobj = String.Empty;
                    // Index 1 skips the object's own '{'.
                    int startCurObj = 1;
                    while (startCurObj < currentobj.Length)
                    {
                        string subCurObj = currentobj.Substring(startCurObj);
                        int curNextComplexObjStart = subCurObj.IndexOfAny(new char[] { '{', '[' });
                        if (curNextComplexObjStart != -1)
                            // startCurObj initial index value is 1 which skips the '{' of the
                            // current object; cut the text at the next '{' or '[' so that only
                            // the attributes of the current object are searched
                            subCurObj = subCurObj.Substring(0, curNextComplexObjStart);
                        // Do a regex to match for the '_eQualifiedClassName":"com.ibm...IAuditRecordHandle"'
                        // complete with quotes
                        Regex rxQualifiedClassName = new Regex("\\\"_eQualifiedClassName\\\"\\:\\\"[^\\:]*\\:[^\"]*\\\"");
                        if (rxQualifiedClassName.IsMatch(subCurObj))
                        {
                            Match mClassName = rxQualifiedClassName.Match(subCurObj);
                            // trim away the start and end bracket, so it looks like the desired result
                            // "_eQualifiedClassName":"com.ibm.team.repository.common-/ns/js/mapping/2.1/com.ibm.team.repository.common/IAuditRecordHandle"
                            foundobj = mClassName.Value.Trim(new char[] { '{', '}' });
                            break;
                        }
                        // Determine if the current object is a collection and re-adjust the start-end curly brakets
                        rxComplexObj = new Regex("\\{(?>[^{}]+|\\{(?<DEPTH>)|\\}(?<-DEPTH>))*(?(DEPTH)(?!))\\},");
                        if (IsSquareBracketFirst(currentobj, startCurObj))
                        {
                            rxComplexObj = new Regex("\\[(?>[^\\[\\]]+|\\[(?<DEPTH>)|\\](?<-DEPTH>))*(?(DEPTH)(?!))\\],");
                        }

                        if (rxComplexObj.IsMatch(currentobj, startCurObj))
                        {
                            Match mClassName = rxComplexObj.Match(currentobj, startCurObj);
                            // Continue after the skipped nested value, so a class name inside it
                            // is never taken for the current object.
                            startCurObj = mClassName.Index + mClassName.Length;
                        }
                        else
                        {
                            // No further nested element to skip
                            break;
                        }
                    }
                    if (foundobj != String.Empty)
                    {
                        // Inserted right after the '{', which makes __type the first member. The
                        // DataContractJsonSerializer reads the type hint only there.
                        json = json.Insert(currentObjectIndex, GetEquivalentType(foundobj) + ',');
                    }
                }
            }
            return json;
        }
    } // End of class: RegExDeserializer 
} // End of namespace: com.ibm.team.foundation.service.jsondeserializer
