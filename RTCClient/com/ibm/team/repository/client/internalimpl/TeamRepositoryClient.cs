using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.service.cachemanager;
using com.ibm.team.repository.common;
using ICache = com.ibm.team.foundation.service.cachemanager.ICache<string>;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common.events;

namespace com.ibm.team.repository.client.internalimpl
{
	public class TeamRepositoryClient : ITeamRepositoryClient
	{
		#region fields

		private const int DEFAULT_HTTPS_PORT = 443;
		private const string COLON = ":";
		private const string SLASH_SEPARATOR = "/";
		/// <summary>
		/// This is a bit flag tested with "&amp;". Other bits in the flags argument are ignored by
		/// this class.
		/// </summary>
		private const int CACHE_ONLY = 4;
		
		// dictionary that holds the cache entries for the repositories
		private ICache repositoryCache;
		
		// dictionary that holds the currently logged in contributors
		private Dictionary<string, Contributor> contributors;
		
		private TeamRepositoryPersistenceManager persistenceManager;
		
		private RepositoryServerStatusClient serverStatusClient;
		private LicenseAdminClient licenseAdminClient;

		// the instance
		private static TeamRepositoryClient instance;
		private static Object lockInstance = new Object();
		
		// lock to synchronize all actions in the repository
		private Object repositoryLock = new Object();

		private ContributorClient contributorClient;

		/// <summary>
		/// Field initializers run before the constructor body, so both mediators already exist when
		/// handlers are attached.
		/// </summary>
		private TeamRepositoryEventMediator mediator = (TeamRepositoryEventMediator)TeamPlatform.GetTeamRepositoryEventMediator();
		private TransportErrorEventMediator transportMediator = TransportErrorEventMediator.DefaultInstance;

		#endregion

		#region Constructors

		private TeamRepositoryClient()
		{
			// initialize the cache
			this.repositoryCache = new SimpleCache<string>();
			this.contributors = new Dictionary<string, Contributor>();
			this.contributorClient = new ContributorClient();
			
			// add listeners for transport error events
			transportMediator.IOError += new EventHandler<FailedRequestEventArgs>(transportMediator_IOError);
			transportMediator.AuthRequiredError += new EventHandler<FailedRequestEventArgs>(transportMediator_AuthRequiredError);
			transportMediator.ProxyAuthRequiredError += new EventHandler<FailedRequestEventArgs>(transportMediator_ProxyAuthRequiredError);
			
			// add listener when repository id changes. This happens for example when you disable the scm extension on the server side
			mediator.RepositoryIdChanged += new EventHandler<RepositoryOperationEventArgs>(mediator_RepositoryIdChanged);
			
			// initialize the preferences when preferences are "ready" to be accessed and load the repositories
			this.persistenceManager = new TeamRepositoryPersistenceManager(this);
			// Loading runs before serverStatusClient and licenseAdminClient are assigned, so both
			// are still null while preferences are read.
			this.persistenceManager.LoadRepositoriesFromPreferences();
			
			// get the server status client
			this.serverStatusClient = new RepositoryServerStatusClient();
			
			// get the license admin client
			this.licenseAdminClient = new LicenseAdminClient();
			
			// Add a network change handler
			NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(AddressChangedCallback);
		}

		// package access only, mainly for test
		internal TeamRepositoryClient(string preferenceFileName)
		{
			// initialize the cache
			this.repositoryCache = new SimpleCache<string>();
			// This path leaves contributors, contributorClient, serverStatusClient and
			// licenseAdminClient null and attaches no event handlers. Members that use them throw
			// NullReferenceException on an instance built this way.
			this.persistenceManager = new TeamRepositoryPersistenceManager(preferenceFileName, this);
			this.persistenceManager.LoadRepositoriesFromPreferences();
		}

		#endregion

		
		/// <summary>
		/// The instance is created lazily, exactly once, under lockInstance. Its constructor
		/// subscribes to the static NetworkChange event, which keeps the instance referenced for
		/// the process lifetime.
		/// </summary>
		public static TeamRepositoryClient DefaultInstance {
			get {
				lock (lockInstance) {
					if (instance == null) {
						instance = new TeamRepositoryClient ();
					}
					return instance;
				}
			}
		}
		
		/*
	 * internal getter for other packages to access the preferences manager
	 */
	    internal TeamRepositoryPersistenceManager PreferencePersistenceManager {
			get {
				return persistenceManager;
			}
		}

		#region Legacy APIs

		/// <summary>
		/// This method should not be used any more. Use the GetTeamRepository methods
		/// instead.
		/// </summary>
		public ITeamRepository CreateNewRepositoryConnection(TeamRepositoryConnectionInfo connectionInfo)
		{
			// This goes through the URI lookup first, so an existing repository is logged out and
			// updated rather than duplicated.
			return CreateSharedTeamRepository(connectionInfo);
		}
		
		#endregion

		/// <summary>
		/// Get a cached team repository by the repository URI.  If no team repository
		/// has been cached for the passed in URI, null is returned.
		/// </summary>
		public ITeamRepository GetTeamRepository(string repositoryURI)
		{
			// This overload passes CACHE_ONLY, so it never creates a repository.
			return GetTeamRepository(repositoryURI, CACHE_ONLY);
		}
		/// <summary>
		/// Get a team repository by the repository ID.  If no team repository with this
		/// repository id exists in the repository, null is returned.
		/// This is mainly used when an artifact is returned in order to find its
		/// team repository.
		/// </summary>
		public ITeamRepository GetTeamRepositoryById(string repositoryId)
		{
			lock(repositoryLock)
			{
				// Unknown and renamed ids are placeholders that several entries can carry.
				// Matching on them could return an unrelated repository, so they are rejected up
				// front.
				if (String.IsNullOrEmpty(repositoryId) || repositoryId.Equals(TeamRepository.UNKNOWN_UUID) || repositoryId.Equals(TeamRepository.RENAMED_UUID))
				{
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "TeamRepositoryClient::GetTemRepository: got a null repository Id");
					return null;
				}
				// GetTeamRepositories locks repositoryLock again on the same thread. Monitor locks
				// are re-entrant, so this nesting does not deadlock.
				ITeamRepository[] repositories = GetTeamRepositories();
				foreach (ITeamRepository repository in repositories)
				{
					if (String.Equals(repository.RepositoryId, repositoryId))
					{
						return repository;
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Get a team repository by the repository URI and a set of option flags.  If a
		/// team repository with the same URI (or its secure or non-secure counterpart)
		/// is cached, it is returned.  Otherwise, unless the CACHE_ONLY flag is set, a
		/// new team repository is created and cached.
		/// </summary>
		public ITeamRepository GetTeamRepository(String repositoryURI, int flags)
		{
			ITeamRepository repository = null;
			lock(repositoryLock)
			{
				if (String.IsNullOrEmpty(repositoryURI))
				{
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "TeamRepositoryClient::GetTemRepository: got a null repository URI");
					return null;
				}
				// Lookup keys always end in a slash, so "…/jazz" and "…/jazz/" find the same cache
				// entry.
				if (!repositoryURI.EndsWith(SLASH_SEPARATOR))
				{
					repositoryURI = repositoryURI + SLASH_SEPARATOR;
				}
				// check if its already in the cache
				repository = repositoryCache.GetObject(repositoryURI) as ITeamRepository;
				
				// If the repository is not found in the cache, make sure this isn't the https or https url that has already been cached
				if (repository == null)
				{
					// get the uri parts for this repository uri
					string host;
					int port;
					RepositoryUtils.ParseRepositoryURI(repositoryURI, out host, out port);
					// A port of -1 is taken as the non-secure form, so the lookup retries with the
					// same host on port 443. For host "h" the probe key is HTTPS + "h:443/" + JAZZ
					// + "/", and it ends in a slash to match the normalized form.
					if (port == -1)
					{
						// non-secure, so see if there is already a secure entry in the cache
						string secureUri = RepositoryClientResources.HTTPS + host + COLON + DEFAULT_HTTPS_PORT + SLASH_SEPARATOR + RepositoryClientResources.JAZZ + SLASH_SEPARATOR;
						repository = repositoryCache.GetObject(secureUri) as ITeamRepository;
					}
					else if (port == DEFAULT_HTTPS_PORT)
					{
						// secure, so see if there is already a non-secure entry in the cache
						string nonSecureUri = RepositoryClientResources.HTTPS + host + SLASH_SEPARATOR + RepositoryClientResources.JAZZ + SLASH_SEPARATOR;
						repository = repositoryCache.GetObject(nonSecureUri) as ITeamRepository;
					}
				}
				
				if (repository != null)
				{
					return repository;
				}
			}
			// Creation runs after repositoryLock is released. The store still happens under the
			// lock, because AddTeamRepository takes it again.
			if ((flags & CACHE_ONLY) == 0)
			{
				return CreateSharedTeamRepository(repositoryURI);
			}
			return null;
		}
		
		#region Public APIs

		/// <summary>
		/// Method to check if the passed in artifact uri belongs to a managed repository or not
		/// </summary>
		/// <param name="repository">The team repository (if returned as true, this variable is
		/// assigned to a non-null value representing the team repository this artifact uri belongs to</param>
		/// <returns> True if the given artifact belongs to one of the managed repositories, false otherwise </returns>
		public bool DoesArtifactBelongToaManagedRepository(String artifactUri, out ITeamRepository repository)
		{
			repository = null;
			
			// get all the repositories first
			ITeamRepository[] allRepositories = GetTeamRepositories();
			if (!string.IsNullOrEmpty(artifactUri))
			{
				foreach(ITeamRepository repo in allRepositories)
				{
					// The first cached repository whose connection URI or public URI prefixes the
					// artifact URI wins. Cache enumeration order decides between overlapping URIs.
					if (artifactUri.StartsWith(repo.ConnectionInfo.RepositoryURI))
					{
						repository = repo;
						return true;
					}
					// now also check if the artifact uri matches the public uri
					if (!string.IsNullOrEmpty(repo.ServerInfo.PublicUri)) {
						if (artifactUri.StartsWith(repo.ServerInfo.PublicUri)) {
							repository = repo;
							return true;
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Register a team repository with the repository client.  This team repository
		/// will be automatically cached.
		/// </summary>
		public void AddTeamRepository(ITeamRepository repository)
		{
			AddTeamRepository(repository, true);
		}

		/// <summary>
		///  Adds the repository to the cache. 
		/// </summary>
		/// <param name='repository'>
		/// Repository.
		/// </param>
		/// <param name='updateRepository'>
		/// Update repository. Whether or not this method should be checking the repository id in the cache and updating accordingly
		/// </param>
		public void AddTeamRepository(ITeamRepository repository, bool updateRepository)
		{
			try {
				
				lock(repositoryLock)
				{
					// Id reconciliation runs before the new entry is stored, so the scan sees only
					// repositories that were already cached.
					if (updateRepository) {
						UpdateCacheWithRepositoryId(repository);
					}
					repositoryCache.StoreObject(repository.ConnectionInfo.RepositoryURI, repository, true);
				}
				// notify subscribers of the repository added event
				mediator.OnRepositoryAdded(repository);
			} catch (Exception e) {
				// Failures, including ones thrown by event subscribers, are only traced. Callers
				// get no error, and the add event may not have fired.
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "TeamRepositoryClient::AddTeamRepository: failed to add repository in cache:" + e);
			}
			
		}

		/// <summary>
		/// Removes the passed in repository from the cache.
		/// Note: Ideally, we should call logout on a repository before removing it from the cache. To
		/// keep things simple, we will let the consumers of the API to call Logout on the Team Repository
		/// before invoking the API to remove the Team Repository from the client
		/// </summary>
		public void RemoveTeamRepository(ITeamRepository repository)
		{
			try {
				lock (repositoryLock) {
					// The repository is removed only from the cache here, and the removed event
					// fires after the preferences update.
					repositoryCache.RemoveObject(repository.ConnectionInfo.RepositoryURI);
				}
				// remove from preferences as well
				persistenceManager.RemoveRepository(repository);

				// notify subscribers of the repository removed event
				mediator.OnRepositoryRemoved(repository);
			} catch (Exception e) {
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "TeamRepositoryClient::RemoveTeamRepository: Error removing repository " + e);
			}
		}
		
		public Contributor GetCurrentLoggedInContributor(ITeamRepository repository)
		{
			lock(contributors)
			{
				// Contributors are keyed by connection URI; null means nobody is recorded for that
				// URI.
				if (contributors.ContainsKey(repository.ConnectionInfo.RepositoryURI))
				{
					return contributors[repository.ConnectionInfo.RepositoryURI];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Retrieves all of the teamRepository objects that have been resolved.  If all
		/// of the expected repositories are not in the return the repositories may be
		/// queried using GetTeamRepository with the REPOSITORY_SERVICE_QUERY flag.
		/// </summary>
		public ITeamRepository[] GetTeamRepositories()
		{
			ITeamRepository[] allRepositories;
			
			lock (repositoryLock) {
				// The entries are copied under the lock so callers can iterate without holding it.
				// Later cache changes do not show in the returned array.
				ICollection<object> repos = repositoryCache.GetAllObjects();
				allRepositories = new ITeamRepository[repos.Count];
				int i = 0;
				foreach (object o in repos) {
					// The "as" cast turns any cached object that is not an ITeamRepository into a
					// null element.
					allRepositories [i++] = o as ITeamRepository;
				}
			}
			
			return allRepositories;
		}
		
		/// <summary>
		/// Get a list of team repositories that are currently connected to a repository
		/// There are no duplicates returned in the array
		/// </summary>
		public ITeamRepository[] GetConnectedTeamRepositories()
		{
			ITeamRepository[] allRepositories = this.GetTeamRepositories();
			List<ITeamRepository> connectedRepositories = new List<ITeamRepository>();
			
			lock (repositoryLock) {
				for (int i = 0; i < allRepositories.Length; i++) {
					// double check if its in an extra connected state
					if ((allRepositories[i].State == TeamRepositoryState.CONNECTED)
						&& (allRepositories[i].ErrorState == TeamRepositoryErrorState.NONE)) {
						connectedRepositories.Add(allRepositories[i]);
					}
				}
			}
			// return only the connected repositories
			return connectedRepositories.ToArray();
		}
		
		/// <summary>
		/// This is a convenience method to check if there are repositories with a renamed or moved scm
		/// repository error
		/// </summary>
		internal bool AreThereRenamedRepositories()
		{
			ITeamRepository[] repositories = this.GetTeamRepositories();
			
			if (repositories != null && repositories.Length > 0) {
				foreach (ITeamRepository repository in repositories) {
					// ignore repositories in the unknown state
					if (repository.ErrorState == TeamRepositoryErrorState.REPOSITORY_RENAMED && repository.State != TeamRepositoryState.UNKNOWN) {
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Get server license info directly from the repository server
		/// </summary>
		public LicensesInfo2DTO GetServerLicenseInfo(ITeamRepository repository, IProgressMonitor monitor)
		{
			return licenseAdminClient.GetLicenseInfo(repository, monitor);
		}
		
		/// <summary>
		/// Get the assigned user licenses associated with the contributors in this repository
		/// </summary>
		public ContributorLicenseTypeDTO[] GetAssignedUserLicenses(ITeamRepository repository, IProgressMonitor monitor)
		{
			return licenseAdminClient.GetAssignedUserLicenses(repository, monitor);
		}
		
		/// <summary>
		/// Gets ServerInfo directly from the repository server
		/// </summary>
		public ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor)
		{	
			return serverStatusClient.GetServerInformation(repository, monitor);
		}

		/// <Summary>
		/// Terminate all the acquired leases specified by the repository and given monitor
		/// </Summary>
		public void TerminateLeases(ITeamRepository repository)
		{
			// A NullProgressMonitor is passed, so termination reports no progress and cannot be
			// cancelled by the caller.
			licenseAdminClient.TerminateLeases(repository, new NullProgressMonitor());
		}
		
		#endregion
		
		#region private methods
		internal ITeamRepository CreateSharedTeamRepositoryFromPreferences (string uuid, TeamRepositoryConnectionInfo connectionInfo)
		{
			ITeamRepository repository = new TeamRepository(uuid, connectionInfo);
		
			// Entries loaded from preferences skip id reconciliation. Loading a saved entry must
			// not invalidate and log out other saved entries that share its id.
			AddTeamRepository(repository, false);

			// The renamed error state is set after AddTeamRepository, so subscribers to the add
			// event see the repository before it is flagged.
			if (String.Equals(uuid, TeamRepository.RENAMED_UUID))
			{
				repository.ErrorMessage = RepositoryClientResources.REPOSITORY_RENAMED;
				repository.ErrorState = TeamRepositoryErrorState.REPOSITORY_RENAMED;
			}
			
			return repository;
		}
		
		private ITeamRepository CreateSharedTeamRepository(string repositoryURI)
		{
			ITeamRepository repository = new TeamRepository(repositoryURI);
			AddTeamRepository(repository);
			return repository;
		}
		
		private ITeamRepository CreateSharedTeamRepository(TeamRepositoryConnectionInfo connectionInfo)
		{
			// Check if the repository already exists, if so return it and change its connection
			ITeamRepository teamRepo = GetTeamRepository(connectionInfo.RepositoryURI);
			if (teamRepo == null) {
				// create a new one
				ITeamRepository repository = new TeamRepository(connectionInfo);
				
				// add it
				AddTeamRepository(repository);
				
				// store it to preferences as well
				try {
					persistenceManager.StoreRepository(repository);
				} catch (Exception e) {
					RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, String.Format ("TeamRepositoryClient::CreateSharedTeamRepository: Exception writing repository information to preferences file: {0}", e.ToString ()));
				}
				return repository;
			} else {
				//log it out first to be on the safer side
				teamRepo.Logout ();
				// The existing instance is kept and mutated, so every holder of it sees the new
				// connection properties.
				ChangeTeamRepositoryProperties (teamRepo, connectionInfo);
				return teamRepo;
			}
		}
		
		/// <summary>
		/// Need to call this method when we log out or if the connection has been lost. Otherwise
		/// it holds on to the current logged in user
		/// </summary>
		internal void RemoveContributorForRepository(ITeamRepository repository)
		{
			lock(contributors)
			{
				if (contributors.ContainsKey(repository.ConnectionInfo.RepositoryURI))
				{
					contributors.Remove(repository.ConnectionInfo.RepositoryURI);
				}
			}
		}
		
		internal void AddContributorForRepository(Contributor contributor, ITeamRepository repository)
		{
			string RepositoryUri = repository.ConnectionInfo.RepositoryURI;
			lock(contributors)
			{
				if (contributors.ContainsKey(RepositoryUri))
				{
					contributors.Remove(RepositoryUri);
				}
				// Dictionary.Add throws on a duplicate key, so an earlier contributor for the same
				// URI is removed first.
				contributors.Add(RepositoryUri, contributor);
			}
		}

		public void ChangeTeamRepositoryProperties (ITeamRepository repository, TeamRepositoryConnectionInfo newConnectionInfo)
		{	 
			// check if the username has changed
			bool userNameChanged = false;
			if (!repository.ConnectionInfo.UserName.Equals (newConnectionInfo.UserName)) {
				userNameChanged = true;
			}
			
			bool nameChanged = false;
			// An empty current name counts as a change only when the new name is non-empty.
			if (!String.IsNullOrEmpty (repository.ConnectionInfo.Name)) {
				if (!repository.ConnectionInfo.Name.Equals (newConnectionInfo.Name)) {
					nameChanged = true;
				}
			} else {
				// the name may will be null if this is the first time this repository is being changed
				if (!string.IsNullOrEmpty (newConnectionInfo.Name)) {
					nameChanged = true;
				}
			}
			// set the new properties on the repository
			repository.ConnectionInfo.UserName = newConnectionInfo.UserName;
			repository.ConnectionInfo.Password = newConnectionInfo.Password;
			repository.ConnectionInfo.SavePassword = newConnectionInfo.SavePassword;
			repository.ConnectionInfo.AutoLogin = newConnectionInfo.AutoLogin;
			repository.ConnectionInfo.Name = newConnectionInfo.Name;
			repository.ConnectionInfo.ConnectionTimeout = newConnectionInfo.ConnectionTimeout;
			
			// Only user name or display name changes raise the event. Password, auto-login,
			// save-password and timeout changes are stored silently.
			if (userNameChanged || nameChanged) {
				// notify subscribers of the connection properties changed event
				mediator.OnRepositoryConnectionPropertiesChanged (repository);
			}
			
			try {
				// Properties are always persisted, whether or not an event was raised. A write
				// failure is only traced and does not undo the in-memory change.
				persistenceManager.StoreRepository (repository);
			} catch (Exception e) {
				RTCTrace.Msg (System.Diagnostics.TraceLevel.Warning, String.Format ("Exception writing repository information to preferences file: {0}", e.ToString ()));
			}
		}
		#endregion
		
		#region event handling members
		
		private void mediator_RepositoryIdChanged(object sender, RepositoryOperationEventArgs e)
		{
			if (e.repository != null) {
				// try to update the cache for repositories pointing to the same repository Id
				UpdateCacheWithRepositoryId(e.repository);
				// save the repository
				if (!String.IsNullOrEmpty(e.repository.RepositoryId) && !String.Equals(TeamRepository.UNKNOWN_UUID, e.repository.RepositoryId) && 
					!String.Equals(TeamRepository.RENAMED_UUID, e.repository.RepositoryId))
				{
					// dont save unknown repository id otherwise we wont be able to find repositories that got moved
					persistenceManager.StoreRepository(e.repository);
				}
			}
		}
		
		// for any other repository found in the cache whose repository Id matches the passed in repository:
		// - invalidate and log it out
		// - store it to the preferences
		private void UpdateCacheWithRepositoryId(ITeamRepository repository)
		{
			ITeamRepository[] repositories = this.GetTeamRepositories();
			// Placeholder ids are never reconciled, because they would match unrelated
			// repositories.
			if (!String.IsNullOrEmpty(repository.RepositoryId) && !repository.RepositoryId.Equals(TeamRepository.UNKNOWN_UUID) && !repository.RepositoryId.Equals(TeamRepository.RENAMED_UUID))
			{
				foreach (ITeamRepository repo in repositories)
				{
					// Entries already flagged as renamed, and entries equal to the passed-in
					// repository under RepositoryComparer, are left untouched.
					if (repo.RepositoryId.Equals(repository.RepositoryId))
					{
						//found a matching repository id, need to log it out
						if ((repo.ErrorState != TeamRepositoryErrorState.REPOSITORY_RENAMED) &&
						    (!new RepositoryComparer().Equals(repo, repository))) {
							// invalidate the repo i.e. close listeners, stop refresh jobs and clear
							// all caches
							repo.InvalidateRepository();
							// The order is invalidate, log out, store, then mark as moved.
							// REPOSITORY_MOVED is assigned only after StoreRepository has run.
							repo.Logout();
							
							// store it to the preferences
							persistenceManager.StoreRepository(repo);
							
							// Also set the error state to repository moved so whoever is holding on to this repository
							// object knows of the state is was forced into..i.e changed.
							repo.ErrorState = TeamRepositoryErrorState.REPOSITORY_MOVED;
						}
					}
				}
			}
		}

		private void transportMediator_IOError (object sender, FailedRequestEventArgs e)
		{
			if (e.repository != null) {
				try {
					// Only connected repositories are touched. Errors reported after the logout
					// below find the repository no longer connected and change nothing.
					if (e.repository.State == TeamRepositoryState.CONNECTED) {
						e.repository.ErrorState = TeamRepositoryErrorState.CONNECT_FAILED;
						if (e.innerException != null) {
							e.repository.ErrorMessage = e.innerException.Message;
						}
						e.repository.Logout ();
					}
				} catch (Exception ex) {
					RTCTrace.Msg (System.Diagnostics.TraceLevel.Warning, "TeamRepositoryClient::transportMediator_Error: exception handling IO errors " + ex);
				}
			}
		}
		
		// do this because it prompts the user for the proxy password
		private void transportMediator_ProxyAuthRequiredError(object sender, FailedRequestEventArgs e)
		{
			if (e.repository != null) {
				try {
					if (e.repository.State == TeamRepositoryState.CONNECTED) {
						e.repository.ErrorState = TeamRepositoryErrorState.PROXY_AUTHENTICATION_FAILED;
						if (e.innerException != null) {
							e.repository.ErrorMessage = e.innerException.Message;
						}
						e.repository.Logout ();
					}
				} catch (Exception ex) {
					RTCTrace.Msg (System.Diagnostics.TraceLevel.Warning, "TeamRepositoryClient::transportMediator_Error: exception handling proxy authentication " + ex);
				}
			}
		}
		
		// do this because it prompts the user for password
		private void transportMediator_AuthRequiredError(object sender, FailedRequestEventArgs e)
		{
			if (e.repository != null) {
				try {
					// Unlike the IO and proxy handlers, this one does not log out. The repository
					// keeps its state with only the error state and message set.
					if (e.repository.State == TeamRepositoryState.CONNECTED) {
						e.repository.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_FAILED;
						e.repository.ErrorMessage = e.innerException.Message;
					}
				} catch (Exception ex) {
					RTCTrace.Msg (System.Diagnostics.TraceLevel.Warning, "TeamRepositoryClient::transportMediator_AuthRequiredError: exception handling AuthRequired errors " + ex);
				}
			}
		}
		
		void AddressChangedCallback (object sender, EventArgs e)
		{
			// This works on a snapshot, so repositories added during the scan are not checked. A
			// failure on one repository is traced and the loop continues with the rest.
			ITeamRepository[] repositories = GetTeamRepositories();
			foreach (ITeamRepository repo in repositories) {
				try {
					// if the repository is connected
					if (repo.State == TeamRepositoryState.CONNECTED) {
						// check if the server database is available, if not change the error state
						ServerInformation servInfo = serverStatusClient.GetServerInformation(repo);
						// ServerInfo is replaced before availability is checked, so the new server
						// information is kept even when the database is unavailable.
						repo.ServerInfo = servInfo;
						bool isAvailable = servInfo.IsDatabaseAvailable;
						if (!isAvailable) {
							repo.ErrorState = TeamRepositoryErrorState.AUTHENTICATION_FAILED;
						}
					}
				} catch (Exception ex) {
					RTCTrace.Msg (System.Diagnostics.TraceLevel.Warning, "TeamRepositoryClient::AddressChangCallback: exception handling address change " + ex);
				}
			}
		}
		
		#endregion
	}
	
}
