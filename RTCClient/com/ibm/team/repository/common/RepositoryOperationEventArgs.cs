using System;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.common
{
    /// <summary>
    /// Event args that indicate that a repository operation has occurred
    /// </summary>
	public class RepositoryOperationEventArgs : EventArgs
	{
        /// <summary>
        /// Repository on which the operation was run
        /// </summary>
		public readonly ITeamRepository repository;
        /// <summary>
        /// The progress monitor being used to monitor the repository
        /// </summary>
        public IProgressMonitor monitor;

		/// <summary>
		/// Leaves monitor null. Handlers must check it before use.
		/// </summary>
		public RepositoryOperationEventArgs(ITeamRepository repository)
		{
			this.repository = repository;
		}

		/// <summary>
		/// repository is readonly after this. monitor stays a writable field.
		/// </summary>
		public RepositoryOperationEventArgs(ITeamRepository repository, IProgressMonitor monitor)
		{
			this.repository = repository;
            this.monitor = monitor;
		}
    }
}
