using com.ibm.team.repository.common.resources;

namespace com.ibm.team.repository.service.rest.internalimpl
{
	/// <summary>
	/// Authentication with a web server that is not a known repository failed.
	/// </summary>
	[System.Serializable]
	public class WebAuthenticationFailedException : TeamRepositoryException
	{
		/// <summary>
		/// The message is the AuthenticationFailed resource text with serverUrl filled in as its
		/// first format argument.
		/// </summary>
		public WebAuthenticationFailedException(string serverUrl)
			: base(string.Format(RepositoryCommonResources.AuthenticationFailed, serverUrl))
		{
		}
	}
}
