using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.authentication
{
    public static class CommonLoginUtils
    {
        /// <returns>true when the repository is logged in without an error</returns>
        public static bool IsRepoLoggedIn(ITeamRepository repository)
        {
            return repository != null
                && repository.State == TeamRepositoryState.LOGGED_IN
                && repository.ErrorState == TeamRepositoryErrorState.NONE;
        }
    }
}
