namespace com.ibm.team.process.ui
{
	public interface IWebClientUIProvider
    {
		/**
		 * Opens the web URL provided with as much authentication state
		 * as the client has available. Opens the web URL in a browser
		 * such as IE, FireFox,... depending on the client.
		 */
		void OpenWebURL(string webUrl);
		/// <summary>
		/// Implementations may ignore title and key; the default provider does.
		/// </summary>
		void OpenWebURL(string webUrl, string title, string key);
	}
}
