/*
 * Process-wide singleton that caches one WebRequestServiceInterfaceManager for each
 * WebConnectionInfo. Each manager gets its cookies through ProvideCookieContainer. That method
 * creates a CookieContainer on the connection info the first time it is needed and reuses it
 * afterwards. As a result, every manager built for the same connection info shares one cookie
 * store.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using System.Net;
using System.IO.Compression;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.RTC.NET.diagnostic;
using WebConnectionInfo = com.ibm.team.foundation.core.web.WebConnectionInfo;

namespace com.ibm.team.repository.service.rest.internalimpl
{
    public class WebRestServiceProxy
    {
        /// <summary>
        /// Keyed by WebConnectionInfo equality; accessed only under a lock on the dictionary
        /// itself.
        /// </summary>
        private Dictionary<WebConnectionInfo, WebRequestServiceInterfaceManager> serviceInterfaceManagers;

        private static WebRestServiceProxy instance;

        private WebRestServiceProxy()
        {
            serviceInterfaceManagers = new Dictionary<WebConnectionInfo, WebRequestServiceInterfaceManager>();
        }
        static WebRestServiceProxy()
        {
            instance = new WebRestServiceProxy();
        }

        public static WebRestServiceProxy DefaultInstance
        {
            get { return instance; }
        }


        /// <summary>
        /// Creates the manager on first request inside the lock, so concurrent callers for the same
        /// connection info get one shared instance.
        /// </summary>
        public WebRequestServiceInterfaceManager GetServiceInterfaceManagerForConnectionInfo(WebConnectionInfo webConnectionInfo)
        {
            lock (serviceInterfaceManagers)
            {
                if (serviceInterfaceManagers.ContainsKey(webConnectionInfo))
                    return serviceInterfaceManagers[webConnectionInfo];

                WebRequestServiceInterfaceManager newService = new WebRequestServiceInterfaceManager(webConnectionInfo, new WebRestInvocationProxy.AcquireCookieContainer(ProvideCookieContainer));

                serviceInterfaceManagers[webConnectionInfo] = newService;

                return newService;
            }
        }

        /// <summary>
        /// Returns null for a null connection info. Otherwise it lazily stores a new container on
        /// the connection info, so later calls return the same one.
        /// </summary>
        private CookieContainer ProvideCookieContainer(WebConnectionInfo webConnectionInfo)
        {
            if (webConnectionInfo == null)
            {
                return null;
            }

            return webConnectionInfo.CookieContainer ?? (webConnectionInfo.CookieContainer = new CookieContainer());
        }
    }
}
