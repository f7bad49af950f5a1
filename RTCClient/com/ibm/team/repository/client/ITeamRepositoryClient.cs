/*
 * Declares the client-side contract for managing repository connections: creating one from
 * connection info, looking one up by URI (optionally with flags) or by id, adding and removing
 * managed repositories, and listing all or only connected ones. The same interface queries the
 * logged-in contributor, license and server information through a progress monitor, and ends
 * leases. RepositoryFlags supplies the integer values for the flags argument of GetTeamRepository.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;


namespace com.ibm.team.repository.client
{
    public interface ITeamRepositoryClient
    {
        ITeamRepository CreateNewRepositoryConnection(TeamRepositoryConnectionInfo connectionInfo);

        ITeamRepository GetTeamRepository(string repositoryURI);

        ITeamRepository GetTeamRepository(string repositoryURI, int flags);

        ITeamRepository GetTeamRepositoryById(string repositoryId);

        /// <summary>
        /// Return true if artifactUri denotes a artifact that belongs to a repository already 
        /// added to the client, false otherwise
        /// </summary>
        /// <param name="artifactUri"></param>
        bool DoesArtifactBelongToaManagedRepository(string artifactUri, out ITeamRepository repository);

        void AddTeamRepository(ITeamRepository repository);

        void RemoveTeamRepository(ITeamRepository repository);

        Contributor GetCurrentLoggedInContributor(ITeamRepository repository);

        ITeamRepository[] GetTeamRepositories();

        ITeamRepository[] GetConnectedTeamRepositories();

        void ChangeTeamRepositoryProperties(
                ITeamRepository repository,
                TeamRepositoryConnectionInfo newConnectionInfo);

        LicensesInfo2DTO GetServerLicenseInfo(ITeamRepository repository, IProgressMonitor monitor);

        ContributorLicenseTypeDTO[] GetAssignedUserLicenses(ITeamRepository repository, IProgressMonitor monitor);

        ServerInformation GetServerInformation(ITeamRepository repository, IProgressMonitor monitor);

        void TerminateLeases(ITeamRepository repository);
    }

    /// <summary>
    /// Integer values for the flags argument of GetTeamRepository.
    /// </summary>
    public static class RepositoryFlags
    {
        public const int DEFAULT = 0;
        /// <summary>
        /// UNSHARED, EXISTING_SHARED and NO_CREATE are the distinct bits 1, 2 and 4, so they can be
        /// OR-ed into one int, for example 2 | 4 = 6; DEFAULT sets no bit.
        /// </summary>
        public const int UNSHARED = 1;
        public const int EXISTING_SHARED = 2;
        public const int NO_CREATE = 4;
    }
}
