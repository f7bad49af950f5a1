/*
 * Defines the exception types the repository layer throws for connection, authentication, proxy
 * and unknown-repository failures, all derived from TeamRepositoryException.
 * RepositoryConnectionException holds the ITeamRepository involved. Its authentication and proxy
 * subclasses either take a ready message or build one from a resource format filled with the
 * repository URI or proxy host. UnknownRepositoryException instead keeps the requested URL plus an
 * optional list of known repositories, and exposes them as extra entries in Details.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.ibm.team.repository.common.resources;
using com.ibm.team.foundation.core.exception;

namespace com.ibm.team.repository.common.exception
{
    /// <summary>
    /// RepositoryConnectionException is thrown when the connection to server with the current Url is invalid.
    /// </summary>
    /// <seealso cref="com.ibm.team.repository.common.ITeamRepository"/>
    /// 
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1032:ImplementStandardExceptionConstructors", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1missingsummary:MissingSummaryDocumentation", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [Serializable]
    public class RepositoryConnectionException : TeamRepositoryException
    {
        /// <summary>
        /// Marked NonSerialized, so the repository reference is left out of serialized data;
        /// Repository returns whatever the live instance was given, which may be null.
        /// </summary>
        [NonSerialized]
        private readonly ITeamRepository repository;
        
        /// <summary>
        /// Delegates with a null inner exception so the repository is stored in one place.
        /// </summary>
        public RepositoryConnectionException(String message, ITeamRepository repository) : this(message, repository, null) { }

        public RepositoryConnectionException(String message, ITeamRepository repository, Exception innerException) : base(message, innerException) 
        {
            this.repository = repository;
        }

        /// <summary>
        /// Returns null when the exception was built through the timed-out constructor that takes a
        /// cause but no repository.
        /// </summary>
        public ITeamRepository Repository
        {
            get
            {
                return repository;
            }
        }
    }

    /// <summary>
    /// AuthenticationException is thrown when authentication to server with the current username and password failed
    /// </summary>
    /// <seealso cref="com.ibm.team.repository.common.ITeamRepository"/>
    /// 
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1032:ImplementStandardExceptionConstructors", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1missingsummary:MissingSummaryDocumentation", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [Serializable]
    public class AuthenticationFailedException : RepositoryConnectionException
    {
        /// <summary>
        /// Formats the AuthenticationFailed resource with the repository URI before delegating, so
        /// a null repository or connection info throws NullReferenceException while the exception
        /// is being constructed.
        /// </summary>
        public AuthenticationFailedException(ITeamRepository repository) : this(string.Format(RepositoryCommonResources.AuthenticationFailed, repository.ConnectionInfo.RepositoryURI), repository) { }

        /// <summary>
        /// Passes a null inner exception; this class offers no way to attach a cause.
        /// </summary>
        public AuthenticationFailedException(String message, ITeamRepository repository) : base(message, repository, null) { }
    }

    /// <summary>
    /// AuthenticationRequiredException is thrown when a protected resource is requested from the server.
    /// Username and password need to be passed to gain access on the protected resource.
    /// </summary>
    [Serializable]
    public class AuthenticationRequiredException : RepositoryConnectionException
    {
        /// <summary>
        /// Same pattern as AuthenticationFailedException but with the AuthenticationRequired
        /// resource; the repository must be non-null for the URI lookup.
        /// </summary>
        public AuthenticationRequiredException(ITeamRepository repository) : this(string.Format(RepositoryCommonResources.AuthenticationRequired, repository.ConnectionInfo.RepositoryURI), repository) { }

        public AuthenticationRequiredException(String message, ITeamRepository repository) : base(message, repository, null) { }
    }          
    
    /// <summary>
    /// ProxyAuthenticationFailedException is thrown when a proxy, specified is a stand-alone component,
    /// is used for the server at the current Url and proxy authentication with the given username/password combination failed.
    /// </summary>
    /// <seealso cref="com.ibm.team.repository.common.ITeamRepository"/>
    /// 
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1032:ImplementStandardExceptionConstructors", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1missingsummary:MissingSummaryDocumentation", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [Serializable]
    public class ProxyAuthenticationFailedException : RepositoryConnectionException
    {
        /// <summary>
        /// The format argument depends on IsProxyEnabled: with a proxy configured the message names
        /// ProxyHost, otherwise the repository URI. The resource used is AuthenticationRequired,
        /// the same one formatted by the required-variant below.
        /// </summary>
        public ProxyAuthenticationFailedException(ITeamRepository repository) : this(string.Format(RepositoryCommonResources.AuthenticationRequired, repository.ConnectionInfo.IsProxyEnabled ? repository.ConnectionInfo.ProxyHost : repository.ConnectionInfo.RepositoryURI), repository) { }

        public ProxyAuthenticationFailedException(String message, ITeamRepository repository) : base(message, repository, null) { }
    }

    /// <summary>
    /// ProxyAuthenticationRequiredException is thrown when a proxy, specified in a stand-alone component,
    /// is used at the current Url and proxy authentication is requested.
    /// </summary>
    /// <seealso cref="com.ibm.team.repository.common.ITeamRepository"/>
    /// 
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1032:ImplementStandardExceptionConstructors", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1missingsummary:MissingSummaryDocumentation", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [Serializable]
    public class ProxyAuthenticationRequiredException : RepositoryConnectionException
    {
        /// <summary>
        /// Builds its message exactly as the ProxyAuthenticationFailedException constructor does,
        /// choosing ProxyHost or RepositoryURI from IsProxyEnabled.
        /// </summary>
        public ProxyAuthenticationRequiredException(ITeamRepository repository) : this(string.Format(RepositoryCommonResources.AuthenticationRequired, repository.ConnectionInfo.IsProxyEnabled ? repository.ConnectionInfo.ProxyHost : repository.ConnectionInfo.RepositoryURI), repository) { }

        public ProxyAuthenticationRequiredException(String message, ITeamRepository repository) : base(message, repository, null) { }
    }

    /// <summary>
    /// UnknownRepositoryException is thrown when there is no ITeamRepository object which corresponds with the given host and port.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1032:ImplementStandardExceptionConstructors", Justification="Default does not apply because constructor throws exception if no repository is passed")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1missingsummary:MissingSummaryDocumentation", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [Serializable]
    public class UnknownRepositoryException : TeamRepositoryException
    {
        /// <summary>
        /// Excluded from serialization by NonSerialized, unlike repositoryURL; Details treats a
        /// null array as no known repositories.
        /// </summary>
        [NonSerialized]
        private readonly ITeamRepository[] knownRepositories;
        private readonly System.String repositoryURL;

        /// <summary>
        /// Leaves knownRepositories null, so Details lists only the URL entry; the base receives a
        /// null inner exception.
        /// </summary>
        public UnknownRepositoryException(string message, string repositoryURL)
            : base(message, null)
        {
            this.repositoryURL = repositoryURL;
        }

        /// <summary>
        /// The message comes from the NoRepositoryConnection resource and the URL, then chains to
        /// the other constructor, which stores the URL before this body stores the array.
        /// </summary>
        public UnknownRepositoryException(string repositoryURL, ITeamRepository[] knownRepositories)
            : this(string.Format(RepositoryCommonResources.NoRepositoryConnection, repositoryURL), repositoryURL)
        {
            this.knownRepositories = knownRepositories;
        }

        /// <summary>
        /// Returns the URL string, not an ITeamRepository, unlike the Repository properties on the
        /// connection exceptions.
        /// </summary>
        public System.String Repository
        {
            get { return repositoryURL; }
        }

        /// <summary>
        /// Adds to the base details an UnknownRepositoryUrl entry on every read, then a
        /// KnownRepositories entry only when an array was supplied; the array is walked again each
        /// time the property is read.
        /// </summary>
        public override ExceptionDetail[] Details
        {
            get
            {
                List<ExceptionDetail> details = new List<ExceptionDetail>();
                details.AddRange(base.Details);

                details.Add(new ExceptionDetail(RepositoryCommonResources.UnknownRepositoryUrl, repositoryURL));

                if (knownRepositories != null)
                {
                    StringBuilder knownRepositoryBuilder = new StringBuilder();
                    // Joins URIs with ", ": two repositories with URIs A and B give "A, B". An
                    // empty array still adds the entry with an empty value, and a null element
                    // throws NullReferenceException at the URI lookup.
                    foreach (ITeamRepository repository in knownRepositories)
                    {
                        if (knownRepositoryBuilder.Length > 0)
                        {
                            knownRepositoryBuilder.Append(", ");
                        }

                        knownRepositoryBuilder.Append(repository.ConnectionInfo.RepositoryURI);
                    }

                    details.Add(new ExceptionDetail(RepositoryCommonResources.KnownRepositories, knownRepositoryBuilder.ToString()));
                }
                // A new array is built on every read, so callers can change it without affecting
                // the exception.
                return details.ToArray();
            }
        }
    }

    /// <summary>
    /// RepositoryConnectionTimedoutException is thrown when the connection to server with the current Url is invalid.
    /// </summary>
    /// <seealso cref="com.ibm.team.repository.common.ITeamRepository"/>
    /// 
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1032:ImplementStandardExceptionConstructors", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1missingsummary:MissingSummaryDocumentation", Justification="This exception is never expected to be created directly by user code. Only these constructors are implemented." )]
    [Serializable]
    public class RepositoryConnectionTimedoutException : RepositoryConnectionException
    {
        /// <summary>
        /// Covers a timeout with a known repository; delegates to the two-argument base
        /// constructor, so there is no inner exception.
        /// </summary>
        public RepositoryConnectionTimedoutException(String message, ITeamRepository repository) : base(message, repository) { }

        /// <summary>
        /// Records the cause but passes a null repository, so Repository returns null for
        /// exceptions built this way.
        /// </summary>
        public RepositoryConnectionTimedoutException(String message, Exception innerException) : base(message, null, innerException) { }
    }
}
