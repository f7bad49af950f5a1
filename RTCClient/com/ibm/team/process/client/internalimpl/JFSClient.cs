/*
 * Resolves service and operation URLs for a repository by reading its JFS discovery XML documents,
 * and caches each resolved URL per repository. GetInstance hands out one client per repository
 * from a locked static map. Lookups chain: the repository's rootservices document yields the
 * security root services URL, that document yields the operation service URL, and the operation
 * service document yields each operation's URI. Every lookup checks the instance cache first and
 * caches only non-empty results, so a lookup that found nothing is retried on the next call.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.admin;
using System.Xml.XPath;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.process.client.internalimpl
{
    public class JFSClient : IJFSClient
    {
        #region static
        private static readonly Object createLock = new Object();
        private static readonly IDictionary<ITeamRepository, IJFSClient> clientMap = new Dictionary<ITeamRepository, IJFSClient>(1);

        public static IJFSClient GetInstance(ITeamRepository repository)
        {
            IJFSClient client;
            // Under createLock, two callers for the same repository get one shared client. The map
            // is keyed by the repository object through its own equality.
            lock (createLock)
            {
                clientMap.TryGetValue(repository, out client);
                if (client == null)
                {
                    client = new JFSClient(repository);
                }
                clientMap[repository] = client;
            }
            return client;
        }
        #endregion
        #region instance

        private readonly Object dataLock;

        /// <summary>
        /// Keys are either JFSServiceNames values or operation name strings, so service entries and
        /// operation entries share one dictionary without colliding.
        /// </summary>
        private readonly IDictionary<Object, String> urlCache;

        private readonly ITeamRepository repository;

        private JFSClient(ITeamRepository repository)
        {
            dataLock = new object();
            this.repository = repository;
            this.urlCache = new Dictionary<Object, String>();
        }


        #region IJFSClient Members


        public String GetSecurityRootServiceURL(IProgressMonitor monitor)
        {
            return this.GetServiceURI(JFSXMLParserUtil.JFSServiceNames.security_rootservices);
        }

        public String GetProjectAreaServiceURL(IProgressMonitor monitor)
        {
            return this.GetServiceURI(JFSXMLParserUtil.JFSServiceNames.project_area_service_uri);
        }
        public String GetOperationServiceURL(IProgressMonitor monitor)
        {
            // The operation service URL is read from the security root services document, not from
            // rootservices itself. That document is fetched first and the value is read with the
            // operation_entry_uri query.
            JFSXMLParserUtil.JFSServiceNames serviceName = JFSXMLParserUtil.JFSServiceNames.operation_entry_uri;
            String message = GetCachedData(serviceName);
            if (string.IsNullOrEmpty(message))
            {
                string result = GetSecurityRootServiceURL(monitor);
                byte[] bits = GetContentFromURI(repository, result);
                XPathNavigator nav1 = JFSXMLParserUtil.GetPathNavigator(bits);
                message = JFSXMLParserUtil.GetValue(nav1, JFSXMLParserUtil.GetJFSNamespaceManager(nav1), JFSXMLParserUtil.GetServiceURI(serviceName));
                AddToCache(serviceName, message);
            }
            return message;
        }
        public String GetOperationReportServiceURL(IProgressMonitor monitor)
        {
            // Same two-step lookup as GetOperationServiceURL, reading the operation_report_uri
            // entry instead.
            JFSXMLParserUtil.JFSServiceNames serviceName = JFSXMLParserUtil.JFSServiceNames.operation_report_uri;
            String message = GetCachedData(serviceName);
            if (string.IsNullOrEmpty(message))
            {
                string result = GetSecurityRootServiceURL(monitor);
                byte[] bits = GetContentFromURI(repository, result);
                XPathNavigator nav1 = JFSXMLParserUtil.GetPathNavigator(bits);
                message = JFSXMLParserUtil.GetValue(nav1, JFSXMLParserUtil.GetJFSNamespaceManager(nav1), JFSXMLParserUtil.GetServiceURI(serviceName));
                AddToCache(serviceName, message);
            }
            return message;
        }
        public String GetOperationURI(String operationName, IProgressMonitor monitor)
        {
            // Cached under the operation name itself. A miss fetches the operation service
            // document and selects the entry using the query GetXPathForOperationID builds from
            // that name.
            String message = GetCachedData(operationName);
            if (string.IsNullOrEmpty(message))
            {
                string operationXML = GetOperationServiceURL(monitor);
                byte[] bits = GetContentFromURI(repository, operationXML);
                XPathNavigator nav1 = JFSXMLParserUtil.GetPathNavigator(bits);
                message = JFSXMLParserUtil.GetValue(nav1, JFSXMLParserUtil.GetJFSNamespaceManager(nav1), JFSXMLParserUtil.GetXPathForOperationID(operationName));
                AddToCache(operationName, message);
            }
            return message;
        }
        public String GetOperationReport(String uri, IProgressMonitor monitor)
        {
            // The report is fetched from the given URI without caching and decoded as UTF-8. A
            // null response yields null.
            byte[] responseBytes = GetContentFromURI(repository, uri);
            if (responseBytes == null)
            {
                return null;
            }
            return Encoding.UTF8.GetString(responseBytes);
        }
        #endregion

        #region private
        private String GetServiceURI(JFSXMLParserUtil.JFSServiceNames serviceName)
        {
            //no need worry about refresh, because it is inside a instance
            String message = GetCachedData(serviceName);
            if (String.IsNullOrEmpty(message))
            {
                // result is the query passed to GetValue with the JFS namespace manager, not the
                // returned URL. The URL comes from evaluating it against the repository's
                // rootservices document.
                string result = JFSXMLParserUtil.GetServiceURI(serviceName);
                byte[] bits = GetContentFromURI(repository, GenerateUri(repository, "rootservices"));
                XPathNavigator nav = JFSXMLParserUtil.GetPathNavigator(bits);
                message = JFSXMLParserUtil.GetValue(nav, JFSXMLParserUtil.GetJFSNamespaceManager(nav), result);
                AddToCache(serviceName, message);
            }
            return message;
        }


        private static byte[] GetContentFromURI(ITeamRepository repository, String uri)
        {
            IXMLContentService service = GetXmlContentService(repository);
            byte[] bits = service.getContent(uri);
            return bits;
        }


        private void AddToCache(Object key, String value)
        {
            lock (urlCache)
            {
                // Null or empty values are never stored. A non-empty value replaces any earlier
                // value for the same key.
                if (!String.IsNullOrEmpty(value))
                {
                    if (urlCache.ContainsKey(key))
                    {
                        urlCache.Remove(key);
                    }
                    urlCache[key] = value;
                }
            }
        }
        private String GetCachedData(Object key)
        {
            String result;
            lock (urlCache)
            {
                // TryGetValue leaves result null on a miss, which callers treat the same as an
                // empty string.
                urlCache.TryGetValue(key, out result);
            }
            return result;
        }

        private static IXMLContentService GetXmlContentService(ITeamRepository repository)
        {
            // The XML content interface is taken from the repository's REST service interface
            // manager on every call, and nothing is cached here.
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            return manager.GetXmlContentInterface();
        }

        private static String GenerateUri(ITeamRepository repository, String suffix)
        {
            return GetBaseURI(repository) + suffix;
        }

        private static String GetBaseURI(ITeamRepository repository)
        {
            // A slash is added only when missing, so a repository URI of 'base' or 'base/' both
            // become 'base/rootservices' in GenerateUri.
            String uri = repository.ConnectionInfo.RepositoryURI;
            if (uri.EndsWith("/"))
            {
                return uri;
            }
            return uri + '/';
        }
        #endregion
        #endregion
    }


}
