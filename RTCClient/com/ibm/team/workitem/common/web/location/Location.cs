using System;

using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.web.location {
    /// <summary>
    /// A Location represents the web location of WorkItem REST resources.
    /// </summary>
    public abstract class Location {
        private const string FORWARD_SLASH = "/";
        private const string BACKWARD_SLASH = "\\";

        private readonly ITeamRepository repository;
        private readonly string hostName;

        /// <summary>
        /// GetHostName runs here, before any subclass constructor body. So it may use only the
        /// repository, never subclass fields or virtual members. A null repository throws here.
        /// </summary>
        protected Location(ITeamRepository repository) {
            this.repository = repository;
            hostName = GetHostName();
        }

        public ITeamRepository Repository { get { return this.repository; } }

        public string HostName { get { return hostName; } }

        /// <summary>
        /// Gets the WebURL for this location, where the WebURL is an absolute URL pointing at this location's web based
        /// resources.
        /// </summary>
        /// <returns>URL, based on the location</returns>
        public Uri WebURL {
            get {
                // Callers must handle a null result.
                if (hostName == null) {
                    return null;
                }
                return UseResourceName ? new Uri(hostName + "/" + RelativeURI) : new Uri(hostName + "/" + RelativeURI);
            }
        }

        public abstract string RelativeURI { get; }

        protected abstract bool UseResourceName { get; }

        private string GetHostName() {
            string repositoryURI = this.repository.ConnectionInfo.RepositoryURI;
            // Checks both the local separators and the resource-defined ones, so either form of
            // trailing slash is stripped.
            if (repositoryURI.EndsWith(FORWARD_SLASH) || repositoryURI.EndsWith(BACKWARD_SLASH)
                    || repositoryURI.EndsWith(WorkItemCommonResources.FORWARD_SLASH) || repositoryURI.EndsWith(WorkItemCommonResources.BACKWARD_SLASH)) {
                repositoryURI = repositoryURI.Substring(0, repositoryURI.Length - 1);
            }
            return repositoryURI;
        }
    }
}
