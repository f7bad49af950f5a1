/*
 * Exception for a server that reports it has been renamed, carrying the ITeamRepository it
 * concerns. The two-argument constructor forwards a null inner exception to the three-argument
 * one, which alone stores the repository.
 */
using System;

namespace com.ibm.team.repository.common.exception
{
    /// <summary>
    /// ServerRenamedException is thrown when the user access a server and the server had been renamed.
    /// </summary>
    /// 
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1032:ImplementStandardExceptionConstructors", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1missingsummary:MissingSummaryDocumentation", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [Serializable]
    public class ServerRenamedException : TeamRepositoryException
    {
        /// <summary>
        /// Left out of serialized data by NonSerialized; Repository returns the reference given at
        /// construction.
        /// </summary>
        [NonSerialized]
        private readonly ITeamRepository repository;

        public ServerRenamedException(String message,ITeamRepository repository) : this(message, repository, null) { }

        public ServerRenamedException(String message, ITeamRepository repository, Exception innerException) : base(message, innerException) 
        {
            this.repository = repository;
        }

        public ITeamRepository Repository
        {
            get
            {
                return repository;
            }
        }
    }
}
