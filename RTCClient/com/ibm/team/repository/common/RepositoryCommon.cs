namespace com.ibm.team.repository.common
{
    /// <summary>
    /// The default login options
    /// </summary>
	public class LoginOptions
	{
        /// <summary>
        /// Only the three static option sets below exist, because the constructor is private.
        /// </summary>
        public bool Blocking { get; private set; }

		public bool Foreground { get; private set; }

		/// <summary>
		/// Pairs used: blocking+foreground, non-blocking+background, non-blocking+foreground. There
		/// is never a blocking background set.
		/// </summary>
		private LoginOptions(bool blocking, bool foreground)
		{
            Blocking = blocking;
            Foreground = foreground;
		}

		/// <summary>
		/// Default login options are blocking/foreground
		/// </summary>
		public static LoginOptions DEFAULT_LOGIN_OPTIONS = new LoginOptions(true, true);
		/// <summary>
		/// Automatic login options are used when logging in in the background, e.g. automatic re-login when a login session times out,
		/// this configuration will not block the thread and the user will not be notified if login fails
		/// </summary>
		public static LoginOptions AUTO_LOGIN_OPTIONS = new LoginOptions(false, false);

		/// <summary>
		/// Used to run the login dialog in the UI thread, however it returns immediately.
		/// This option should be used rarely, as most login operations <b>should</b> be blocking.
		/// </summary>
		public static LoginOptions NON_BLOCKING_LOGIN_OPTIONS = new LoginOptions(false, true);
	}
}
