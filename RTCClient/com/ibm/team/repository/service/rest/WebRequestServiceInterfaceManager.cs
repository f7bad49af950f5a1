/*
 * Caches one feed REST proxy per requested interface type for a web connection rather than a
 * repository. Under lock(this) it looks up typeof(T). On a miss it builds the proxy with
 * FeedRestInvocationProxy from the connection info and the cookie-container callback, then stores
 * and returns it. A factory exception leaves the cache unchanged, and a null result would be
 * cached and returned on later calls.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.web;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.service.rest
{
  public class WebRequestServiceInterfaceManager
  {
    private readonly WebConnectionInfo webConnectionInfo;
    private readonly IDictionary<Type, object> serviceInterfaces;
    private readonly WebRestInvocationProxy.AcquireCookieContainer acquireCookieContainer;

    public WebRequestServiceInterfaceManager(WebConnectionInfo webConnectionInfo, WebRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
    {
      this.serviceInterfaces = new Dictionary<Type, object>();
      this.webConnectionInfo = webConnectionInfo;
      this.acquireCookieContainer = acquireCookieContainer;
    }

    public T GetFeedRestServiceInterface<T>()
    {
      lock (this)
      {
        Type type = typeof(T);
        if (serviceInterfaces.ContainsKey(type))
        {
          return (T)serviceInterfaces[type];
        }
        T t = (T)FeedRestInvocationProxy.CreateServerRestProxy<T>(webConnectionInfo, acquireCookieContainer);
        serviceInterfaces[type] = t;
        return t;
      }
    }
  }
}
