using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.process.ui
{
	public class WebUIEnvironment
	{
		static IWebClientUIProvider provider = null;

		public static IWebClientUIProvider CurrentWebClientUIProvider
		{
			get
			{
				// The default provider is created on first read. Setting null makes the next read
				// create a new default.
				if (provider == null)
				{
					provider = new DefaultWebClientUIProvider();
				}
				return provider;
			}
			set
			{
				provider = value;
			}
		}
	}

	/*
	 * This provider does not have access to authentication tokens.
	 * It is just a wrapper around the OpenInDefaultBrowser and uses
	 * it to open the web URLs. This will work for all IDE integrations
	 * because all these new URLs can be bookmarked etc and will work in
	 * this browser.
	 */
	public class DefaultWebClientUIProvider : IWebClientUIProvider
	{
		public void OpenWebURL (string webUrl)
		{
			BrowserUtil.OpenInDefaultBrowser(webUrl);
		}
		
		/// <summary>
		/// Title and key are ignored; only the URL is opened.
		/// </summary>
		public void OpenWebURL(string webUrl, string title, string key)
		{
			BrowserUtil.OpenInDefaultBrowser(webUrl);
		}
	}
}
