using System;

using com.ibm.team.foundation.core.operationrunner;


namespace com.ibm.team.repository.common
{
	/// <summary>
	/// A client-side connection to one repository: its connection settings, its login and error
	/// state, and the operations that change that state.
	/// </summary>
	public interface ITeamRepository
	{
        String RepositoryId
		{
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        TeamRepositoryState State
		{
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the error state.
        /// </summary>
        /// <value>The error state.</value>
        TeamRepositoryErrorState ErrorState
		{
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        String ErrorMessage
		{
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the connection info. for a repository.
        /// </summary>
        /// <value>The connection info.</value>
        TeamRepositoryConnectionInfo ConnectionInfo
		{
			get;
			set;
		}

		/// <summary>
		/// Server details held next to the connection settings. Like the other properties, it can
		/// be replaced by any holder of the interface.
		/// </summary>
		ServerInformation ServerInfo
		{
			get;
			set;
		}

		/// <summary>
		/// Log into this repository with no monitor.
		/// </summary>
		/// <param name="loginHandler">the handler that prompts for the login</param>
		void Login(ILoginHandler loginHandler);

		/// <summary>
		/// Log into this repository with a monitor.
		/// </summary>
		/// <param name="loginHandler">the handler that prompts for the login</param>
		/// <param name="monitor">a monitor</param>
		void Login(ILoginHandler loginHandler, IProgressMonitor monitor);

		/// <summary>
		/// Sets the handler consulted for proxy authentication. It is kept apart from the
		/// ILoginHandler given to Login, which handles the repository login itself.
		/// </summary>
		void SetProxyAuthenticationHandler(IProxyAuthenticationHandler proxyAuthHandler);

		/// <summary>
		/// Cancels the current login operation. In the client, this will reset the ErrorState
		/// to TeamRepository.ERROR_STATE_AUTH_REQUIRED.
		/// </summary>
		void CancelLogin();

		/// <summary>
		/// Log into this repository again with the ILoginHandler provided in the
		/// last call to Login(ILoginHandler).
		/// </summary>
		void ReAuthenticate();

		/// <summary>
		/// Logs out of this repository.
		/// </summary>
		void Logout();

		/// <summary>
		/// Called only when problems arise due to an external problem such as proxy or network errors.
		/// </summary>
		void InvalidateRepository();

		/// <summary>
		/// Checks if the repository is renamed.
		/// </summary>
		/// <returns>true if the repository is renamed</returns>
		Boolean IsARenamedRepository();
	}


}
