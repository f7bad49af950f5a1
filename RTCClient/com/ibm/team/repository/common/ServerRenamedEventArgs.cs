using System;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// EventArgument used to pass relevant information when a ServerRenamed Incident occurs.
    /// </summary>
    public class ServerRenamedEventArgs : EventArgs
    {
        /// <summary>
        /// Repository on which the operation was run
        /// </summary>
        public readonly ITeamRepository repository;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="repository"></param>
        public ServerRenamedEventArgs(ITeamRepository repository)
		{
			// The repository reference is fixed after construction.
			this.repository = repository;
		}
    }
}
