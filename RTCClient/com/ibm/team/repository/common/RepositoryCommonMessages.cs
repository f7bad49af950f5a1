using com.ibm.team.repository.common.resources;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// A collection of commonly used fixed strings
    /// </summary>
    public class RepositoryCommonMessages
    {
        /// <summary>
        /// The server in question does not belong to currtly configured jazz domain.
        /// </summary>
        public static string ServerRenameDefaultAdvice = RepositoryCommonResources.ServerRenameDefaultAdvice;
        /// <summary>
        /// The server in question has been renamed to {0}.
        /// </summary>
        public static string ServerRenamedMessage = RepositoryCommonResources.ServerRenamedMessage;
        /// <summary>
        /// The the server has either been configured to IP or has been renamed.
        /// </summary>
        public static string ServerRenameReason = RepositoryCommonResources.ServerRenameReason;
        /// <summary>
        /// Restart RTC after removing the old URI and adding the new URI. 
        /// </summary>
        public static string RestartRequired = RepositoryCommonResources.RestartRequired;
        /// <summary>
        /// ServerRenamedTo Message shown in Plugins
        /// </summary>
        public static string ServerRenameDetailedMessage = RepositoryCommonResources.ServerRenameDetailedMessage;
    }
}
