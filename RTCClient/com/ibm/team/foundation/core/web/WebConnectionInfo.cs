using System.Net;

namespace com.ibm.team.foundation.core.web
{
    /// <summary>
    /// A web server that is reached without a repository login: its URL, the user's credentials
    /// and the cookies of its session.
    /// </summary>
    public class WebConnectionInfo
    {
        public string ServerUrl { get; set; }

        public NetworkCredential NetworkCredentials { get; set; }

        public CookieContainer CookieContainer { get; set; }
    }
}
