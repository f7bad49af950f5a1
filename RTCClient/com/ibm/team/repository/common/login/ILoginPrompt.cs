using com.ibm.team.repository.common;

namespace com.ibm.team.repository.common.login
{
    /// <summary>
    /// Asks the user for the credentials of a repository connection (the login dialog of the UI).
    /// </summary>
    public interface ILoginPrompt
    {
        /// <summary>
        /// Shows the connection (an empty RepositoryURI lets the user enter one) with the message
        /// (why the last login failed, or empty) and puts what the user entered into it.
        /// </summary>
        /// <returns>false when the user cancelled</returns>
        bool Prompt(TeamRepositoryConnectionInfo info, string message);
    }
}
