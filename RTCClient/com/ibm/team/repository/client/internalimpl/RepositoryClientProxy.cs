/*
 * Lazily created singleton that forwards login and logout for a repository to a remote repository
 * service. The service is the REST service proxy's default instance, captured once in the private
 * constructor and then shared by every call. Each method checks that field and throws
 * TeamRepositoryException with a resource message instead of dereferencing null. Callers reach the
 * instance only through DefaultInstance.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.service;
using System.Threading;

namespace com.ibm.team.repository.client.internalimpl
{
    public class RepositoryClientProxy
    {
        private static RepositoryClientProxy instance = null;

        private static readonly object lockInstance = new object();
        
        private IRepositoryRemoteService repositoryService;

        private RepositoryClientProxy()
        {
            // Read only here, so if the REST proxy yields null, every later Login and Logout call
            // throws.
            this.repositoryService = RepositoryRestServiceProxy.DefaultInstance;
        }

        /// <summary>Default RepositoryClientProxy singleton instance.</summary>
        public static RepositoryClientProxy DefaultInstance
        {
            get
            {
                // Monitor.Enter and Exit in try/finally act like a lock block, so threads racing
                // on the first call still create only one instance, and the lock is released even
                // if the constructor throws.
                Monitor.Enter(lockInstance);
                try
                {
                    if (instance == null)
                    {
                        instance = new RepositoryClientProxy();
                    }
                }
                finally
                {
                    Monitor.Exit(lockInstance);
                }
                return instance;
            }
        }

        /// <summary>
        /// Same as the two-argument overload but passes a null progress monitor to the service.
        /// </summary>
        public void Login(ITeamRepository repository)
        {
            if (this.repositoryService != null)
            {
                this.repositoryService.Login(repository, null);
            }
            else
            {
                throw new TeamRepositoryException(RepositoryClientResources.NULL_REPOSITORY_SERVICE);
            }
        }

        public void Login(ITeamRepository repository, IProgressMonitor monitor)
        {
            if (this.repositoryService != null)
            {
                this.repositoryService.Login(repository, monitor);
            }
            else
            {
                throw new TeamRepositoryException(RepositoryClientResources.NULL_REPOSITORY_SERVICE);
            }
        }

        public void Logout(ITeamRepository repository)
        {
            if (this.repositoryService != null)
            {
                this.repositoryService.Logout(repository);
            }
            else
            {
                throw new TeamRepositoryException(RepositoryClientResources.NULL_REPOSITORY_SERVICE);
            }
        }
    }
}
