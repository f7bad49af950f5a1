using System;

namespace com.ibm.team.repository.common
{
	/// <summary>
	/// A callback interface to prompt a client to log into a repository.
	/// </summary>
	public interface ILoginHandler
	{

		/// <summary>
		/// Called when the client attempts to log into a repository. This method will re-prompt the client
		/// until either the login succeeds or the client chooses to cancel the login.
		/// </summary>
		/// <param name="repository">the repository that will be logged into</param>
		/// <returns>true if a login should be attempted</returns>
		Boolean ChallengeUser(ITeamRepository repository);

		/// <summary>
		/// Checks whether the login to a repository should be retried.
		/// </summary>
		/// <param name="repository">the repository that is logged into</param>
		Boolean CheckForLoginRetries(ITeamRepository repository);

		/// <summary>
		/// Called when an error occurs during the login.
		/// </summary>
		/// <param name="repository">the repository that was logged into</param>
		void OnLoginError(ITeamRepository repository);

	}
}
