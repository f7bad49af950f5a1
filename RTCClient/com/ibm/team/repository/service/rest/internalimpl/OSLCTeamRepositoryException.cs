using System.Net;

namespace com.ibm.team.repository.service.rest.internalimpl
{
	/// <summary>
	/// A failed OSLC request: the server asks for an OAuth authorization, whose URL it names
	/// in the header X-jazz-web-oauth-url.
	/// </summary>
	[System.Serializable]
	public class OSLCTeamRepositoryException : TeamRepositoryException
	{
		/// <summary>
		/// The message comes from the cause when there is one, otherwise from the response URI.
		/// OAuthURL is null when the header is absent.
		/// </summary>
		public OSLCTeamRepositoryException(TeamRepositoryException cause, WebResponse response)
			: base(cause != null ? cause.Message : response.ResponseUri.ToString(), cause)
		{
			OAuthURL = response.Headers.Get("X-jazz-web-oauth-url");
		}

		public string OAuthURL { get; private set; }
	}
}
