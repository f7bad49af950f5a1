using System;
using System.Net;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.json;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.repository.service.transport.http;

namespace com.ibm.team.process.ui.utils
{
	public class WebUIUtils
	{
		/// <summary>
		/// Returns null when the repository is not connected or has no session or cookie container.
		/// Otherwise returns the whole collection, including expired cookies, as long as at least
		/// one cookie has not expired.
		/// </summary>
		public static CookieCollection GetRepositorySessionCookies(ITeamRepository repository)
		{
			if (repository.State == TeamRepositoryState.CONNECTED)
			{
				RepositoryHttpSession session = RepositoryRestServiceProxy.DefaultInstance.GetCurrentSessionForRepository(repository);
				if (session != null && session.CC != null)
				{
					// Once we can get access to the Session, then get the cookies and validate
					// that at least one of them has not expired.
					CookieCollection cookieCollection = session.CC.GetCookies(new Uri(repository.ConnectionInfo.RepositoryURI));
					foreach (Cookie cookie in cookieCollection) {
						if (!cookie.Expired) {
							return cookieCollection;
						}
					}
				}
			}
			// Also reached when the collection is empty or every cookie has expired.
			return null;
		}
	}
}
