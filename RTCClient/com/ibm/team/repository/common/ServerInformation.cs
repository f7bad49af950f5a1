using System;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Information about a server
    /// </summary>
    public class ServerInformation
    {
        /// <summary>
        /// The version of the server
        /// </summary>
        public String Version { get; set; }

        /// <summary>
        /// The buildId of the server
        /// </summary>
        public String BuildId { get; set; }

        /// <summary>
        /// The public uri of the server
        /// </summary>
        public String PublicUri { get; set; }

        /// <summary>
        /// Wich database the server is configured to use
        /// </summary>
        public bool IsDatabaseAvailable { get; set; }

        /// <summary>
        /// The current state of the server
        /// </summary>
        public String StateId { get; set; }

        /// <summary>
        /// Will have a value only if the server had been renamed.
        /// </summary>
        public String ServerRenamedMessage { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ServerInformation() 
        { 
            // Every string starts empty, not null. An empty ServerRenamedMessage means no rename
            // was reported.
            Version = String.Empty;
            BuildId = String.Empty;
            IsDatabaseAvailable = false;
            PublicUri = String.Empty;
            StateId = String.Empty;
            ServerRenamedMessage = String.Empty;
        }
    }
}
