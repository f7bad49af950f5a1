namespace com.ibm.team.foundation.service {
    using System;
    
    /// <summary>
    /// This exception indicates the deamon is not yet authenticated - like when the repository isn't started.
    /// </summary>
    [Serializable]
    public class DaemonAuthenticationRequiredException : com.ibm.team.repository.TeamRepositoryException {
        /// <summary>
        /// Constructor that accepts a message to represent the error.
        /// </summary>
        /// <param name="message">The message text that associates with this exception.
        /// </param>
        public DaemonAuthenticationRequiredException(String message) : base(message) {
        }

        /// <summary>
        /// Constructor that accepts a message to represent the error, and an inner exception to provide additional contextual data for the exception.
        /// </summary>
        /// <param name="message">The message text that associates with this exception.
        /// </param>
        /// <param name="innerException">The inner exception that represents the inner cause for this exception.
        /// </param>
        public DaemonAuthenticationRequiredException(String message, System.Exception innerException) : base(message, innerException) {
        }

        /// <summary>
        /// Constructor that accepts a message to represent the error, an inner exception to provide additional contextual data for the exception, and
        /// detailed data that describes the server error that led to the exception.
        /// </summary>
        /// <param name="message">The message text that associates with this exception.</param>
        /// <param name="requestURI">The requested URI for which the server error occurred.</param>
        /// <param name="statusCode">The status code in the response indicating type of error.</param>
        /// <param name="remoteStackTrace">The stack trace reported by the server for the error.</param>
        /// <param name="remoteExceptionType">The exceptions type name identifying the error.</param>
        /// <param name="innerException">The inner exception that represents the inner cause for this exception.
        /// </param>
        public DaemonAuthenticationRequiredException(String message, String requestURI, int? statusCode, String remoteStackTrace, String remoteExceptionType, System.Exception innerException) 
            : base(message, requestURI, statusCode, remoteStackTrace, remoteExceptionType, innerException) {
        }


    }
}
