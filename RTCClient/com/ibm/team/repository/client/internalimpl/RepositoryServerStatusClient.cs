/*
 * Asks the shared repository REST proxy for a repository's server information. The two-argument
 * form passes the caller's progress monitor. The one-argument form supplies a NullProgressMonitor
 * instead.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.client.internalimpl
{
    class RepositoryServerStatusClient
    {
        /// <summary>
        /// Gets the server information.
        /// </summary>
        /// <param name="repository"></param>        
        /// <returns></returns>
        public ServerInformation GetServerInformation(ITeamRepository repository)
        {
            // A NullProgressMonitor is created here rather than passing null, so the proxy always
            // receives a monitor object.
            return RepositoryRestServiceProxy.DefaultInstance.GetServerInformation(repository, new NullProgressMonitor());
        }

        /// <summary>
        /// Gets the server information.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor)
        {
            return RepositoryRestServiceProxy.DefaultInstance.GetServerInformation(repository, monitor);
        }
    }
}
