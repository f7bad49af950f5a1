using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace com.ibm.team.process.client.internalimpl
{
    /// <summary>
    /// Reads the server's JFS discovery documents (RDF/XML): the rootservices document, whose elements in
    /// the JFS namespace are named after the services and give each service's URL in rdf:resource, and the
    /// operations document, whose jfs:Operation elements give an operation's URI in rdf:about and its jfs:id.
    /// </summary>
    public static class JFSXMLParserUtil
    {
        public const String RDF_NAMESPACE = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        public const String JFS_NAMESPACE = "http://jazz.net/xmlns/prod/jazz/jfs/1.0/";

        /// <summary>The services of a rootservices document: the names of their elements.</summary>
        public enum JFSServiceNames
        {
            security_rootservices,
            project_area_service_uri,
            operation_entry_uri,
            operation_report_uri
        }

        /// <returns>a navigator over the XML document, or null when there is no content</returns>
        public static XPathNavigator GetPathNavigator(byte[] content)
        {
            // The other helpers pass a null navigator through. A missing document therefore ends
            // as a null value rather than an exception.
            if (content == null || content.Length == 0)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream(content))
            {
                // XPathDocument reads the whole stream when constructed, so the navigator stays
                // usable after the stream is disposed.
                return new XPathDocument(stream).CreateNavigator();
            }
        }

        /// <returns>the prefixes the XPaths of this class use: rdf and jfs</returns>
        public static XmlNamespaceManager GetJFSNamespaceManager(XPathNavigator navigator)
        {
            if (navigator == null)
            {
                return null;
            }
            XmlNamespaceManager manager = new XmlNamespaceManager(navigator.NameTable);
            manager.AddNamespace("rdf", RDF_NAMESPACE);
            manager.AddNamespace("jfs", JFS_NAMESPACE);
            return manager;
        }

        /// <returns>the value of the first node the XPath selects, or null when it selects none</returns>
        public static String GetValue(XPathNavigator navigator, XmlNamespaceManager manager, String xpath)
        {
            if (navigator == null)
            {
                return null;
            }
            XPathNavigator node = navigator.SelectSingleNode(xpath, manager);
            return node == null ? null : node.Value;
        }

        /// <returns>the XPath of the service's URL in a rootservices document</returns>
        public static String GetServiceURI(JFSServiceNames serviceName)
        {
            // For example, operation_entry_uri gives "//jfs:operation_entry_uri/@rdf:resource". So
            // enum member names must match the element names exactly.
            return "//jfs:" + serviceName + "/@rdf:resource";
        }

        /// <returns>the XPath of the URI of the operation with that id in the operations document</returns>
        public static String GetXPathForOperationID(String operationName)
        {
            // XPath 1.0 literals have no escape for quotes, so the other quote kind is used. For
            // example, it's gives [jfs:id="it's"]. A name holding both kinds cannot be written as
            // one literal.
            String quote = operationName.Contains("'") ? "\"" : "'";
            return "//jfs:Operation[jfs:id=" + quote + operationName + quote + "]/@rdf:about";
        }
    }
}
