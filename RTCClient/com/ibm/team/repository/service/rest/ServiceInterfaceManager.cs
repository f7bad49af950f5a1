/*
 * Hands out lazily created proxy objects for one repository's REST and content service interfaces,
 * and caches each one so later requests reuse it. Every getter follows the same path: it locks the
 * manager and looks up typeof(T) in one shared dictionary. On a miss it builds the proxy with its
 * own factory, passing the repository and the cookie-container callback, then stores and returns
 * it. Because all getters share that dictionary, keyed only by type, the first getter to ask for
 * an interface decides which factory built the cached proxy. A later getter of another kind gets
 * that same object back.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.service.rest
{
	/// <summary>
	/// Both the repository and the cache are readonly, so a manager serves exactly one repository;
	/// proxies for another repository need another manager.
	/// </summary>
	public class ServiceInterfaceManager
	{
		private readonly ITeamRepository repository;
		/// <summary>
		/// Maps each requested interface type to its proxy; it is read and written only inside
		/// lock(this) in the getters.
		/// </summary>
		private readonly IDictionary<Type,Object> serviceInterfaces;
		/// <summary>
		/// Passed unchanged to every proxy factory; the manager never invokes it itself.
		/// </summary>
		private readonly RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer;
		
			/// <summary>
			/// Stores both arguments as given, with no null checks. The cache starts empty, so no
			/// proxy exists until a getter asks for one.
			/// </summary>
			public ServiceInterfaceManager(ITeamRepository repository, RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
		{
			this.repository = repository;
			this.acquireCookieContainer = acquireCookieContainer;
			serviceInterfaces = new Dictionary<Type,Object>();
		}
		
		/// <summary>
		/// Returns the cached proxy for T if one is present; otherwise ModeledRestInvocationProxy
		/// builds one. The lock spans lookup, creation and store, so two threads asking for the
		/// same T share one proxy instead of building two. If the factory throws, nothing is stored
		/// and the next call tries again. If it returns null, that null is cached and returned from
		/// then on, because ContainsKey stays true.
		/// </summary>
		public T GetModeledRestServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = ModeledRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}
		
		/// <summary>
		/// Same lookup-or-create path, with BuildRestInvocationProxy as the factory. A type already
		/// cached by any other getter comes back without this factory running.
		/// </summary>
		public T GetBuildRestServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = BuildRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}

		public T GetBuildUrlServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = BuildUrlInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}

		public T GetBuildResultPutServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = BuildResultPutInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}
		
		public T GetBuildResultDeleteServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = BuildResultDeleteInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}
		
		public T GetBuildResultContributionServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = BuildRequestCheckInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}
		
		public T GetBuildRequestCheckServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = BuildRequestCheckInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}
		
		public T GetFeedRestServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = FeedRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}
		
		public T GetAttachmentRestServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = AttachmentRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}


		public T GetCALMRestServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = CALMLinkDocumentRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}

		public T GetResourceRestServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = ResourceRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}

		/// <summary>
		/// Calls the factory's CreateRemoteContentRestProxy rather than CreateServerRestProxy;
		/// caching works the same way.
		/// </summary>
		public T GetRemoteContentRestServiceInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = RemoteContentRestInvocationProxy.CreateRemoteContentRestProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}

		public T GetResourceContentInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = ResourceContentInvocationProxy.CreateResourceContentProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}

		public T GetResourceOSLCContentInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = ResourceContentOSLCInvocationProxy.CreateResourceContentOSLCProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}
		
		public T GetCompactRenderingInterface<T>()
		{
			lock(this) {
				Type type = typeof(T);
				if (serviceInterfaces.ContainsKey(type)) {
					return (T)serviceInterfaces[type];
				}
				T t = CompactRenderingInvocationProxy.CreateCompactRenderingInvocationProxy<T>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}

		/// <summary>
		/// Non-generic variant fixed to IXMLContentService. If a generic getter was first called
		/// with that same interface, this returns that getter's proxy instead of one built by
		/// XmlContentInvocationProxy.
		/// </summary>
		public IXMLContentService GetXmlContentInterface ()
		{
			lock(this) {
				Type type = typeof(IXMLContentService);
				if (serviceInterfaces.ContainsKey(type)) {
					return serviceInterfaces[type] as IXMLContentService;
				}
				IXMLContentService t = XmlContentInvocationProxy.CreateXmlContentProxy<IXMLContentService>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}
		
		/// <summary>
		/// Builds through GenericInvocationProxy.CreateXmlContentProxy but is keyed on
		/// IGenericWebService, so it shares no cache entry with GetXmlContentInterface.
		/// </summary>
		public IGenericWebService GetGenericContentInterface ()
		{
			lock(this) {
				Type type = typeof(IGenericWebService);
				if (serviceInterfaces.ContainsKey(type)) {
					return serviceInterfaces[type] as IGenericWebService;
				}
				IGenericWebService t = GenericInvocationProxy.CreateXmlContentProxy<IGenericWebService>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}
		
		/// <summary>
		/// Keyed on IRichHoverUrlService and built by RichHoverUrlInvocationProxy, then cached like
		/// the others.
		/// </summary>
		public IRichHoverUrlService GetRichHoverContentInterface ()
		{
			lock(this) {
				Type type = typeof(IRichHoverUrlService);
				if (serviceInterfaces.ContainsKey(type)) {
					return serviceInterfaces[type] as IRichHoverUrlService;
				}
				IRichHoverUrlService t = RichHoverUrlInvocationProxy.CreateServerRestProxy<IRichHoverUrlService>(repository, acquireCookieContainer);
				serviceInterfaces[type] = t;
				return t;
			}
		}

		/// <summary>
		/// Same path, with ScriptProviderRestInvocationProxy as the factory.
		/// </summary>
		public T GetScriptProviderRestServiceInterface<T>() {
		  lock(this) {
			Type type = typeof(T);
			if (serviceInterfaces.ContainsKey(type)) {
			  return (T)serviceInterfaces[type];
			}
			T t = ScriptProviderRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
			serviceInterfaces[type] = t;
			return t;
		  }
		}
	}
}
