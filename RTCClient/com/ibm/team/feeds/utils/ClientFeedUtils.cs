using System.Linq;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.feeds.utils
{
    public sealed class ClientFeedUtils
    {
        public static readonly ClientFeedUtils INSTANCE = new ClientFeedUtils();

        private ClientFeedUtils()
        {
        }

        /// <returns>the user name of the connection logged in to that repository (else of any connection to it), or null</returns>
        public string GetCurrentUserForRepository(string repositoryId)
        {
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepositories()
                .FirstOrDefault(r => r.RepositoryId == repositoryId && r.State == TeamRepositoryState.LOGGED_IN)
                ?? TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(repositoryId);
            return repository == null ? null : repository.ConnectionInfo.UserName;
        }
    }
}
