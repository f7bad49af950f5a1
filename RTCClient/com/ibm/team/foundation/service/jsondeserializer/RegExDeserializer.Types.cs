namespace com.ibm.team.foundation.service.jsondeserializer
{
    using System;

    /***********************************************************
     * Class: RegExDeserializer (type markers)
     * Description: Turns an "_eQualifiedClassName" member into the
     * "__type" member that the DataContractJsonSerializer reads
     ***********************************************************/
    public static partial class RegExDeserializer
    {
        private const String QUALIFIED_CLASS_NAME = "\"_eQualifiedClassName\":\"";

        /// <summary>
        /// "_eQualifiedClassName":"nsURI:Class" becomes "__type":"Class:nsURI" ('///' in the URI read as '//').
        /// </summary>
        private static String GetEquivalentType(String qualifiedClassNameMember)
        {
            // The prefix ends with the value's opening quote, so Substring starts at the value
            // itself; TrimEnd drops the closing quote.
            String value = qualifiedClassNameMember.Substring(QUALIFIED_CLASS_NAME.Length).TrimEnd('"').Replace("///", "//");
            // Example: ns:Foo gives "__type":"Foo:ns". A colon must be present, and the caller's
            // pattern always includes one.
            int sepIndex = value.LastIndexOf(':');
            return "\"__type\":\"" + value.Substring(sepIndex + 1) + ":" + value.Substring(0, sepIndex) + "\"";
        }
    }
}
