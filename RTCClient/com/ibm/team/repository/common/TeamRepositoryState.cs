namespace com.ibm.team.repository.common
{
	/// <summary>
	/// Several names share one value. Enum.ToString on such a value may return any of them, so
	/// compare values, not names. A switch allows only one case label per value.
	/// </summary>
	public enum TeamRepositoryState
	{
		STATE_INITIAL,
		STATE_LOGGING_IN,
		STATE_LOGIN_PHASE_1,
		STATE_LOGGED_IN,
        STATE_LOGGING_OUT,
        STATE_LOGGED_OUT,
        STATE_LOGIN_CANCELLED,
        STATE_UNKNOWN,

        // the names other versions of the code use for the states above
        INITIAL = STATE_INITIAL, UNINITIALIZED = STATE_INITIAL,
        // a repository the create-work-area wizard got back not logged in (new, or already there)
        CREATED = STATE_INITIAL, EXISTS = STATE_INITIAL,
        LOGGING_IN = STATE_LOGGING_IN, AUTHENTICATING = STATE_LOGGING_IN,
        PartiallyLoggedIn = STATE_LOGIN_PHASE_1,
        LOGGED_IN = STATE_LOGGED_IN, LoggedIn = STATE_LOGGED_IN, AUTHENTICATED = STATE_LOGGED_IN,
        // the adapter (RepositoryRestServiceProxy) reports its authenticated session as AUTHENTICATED
        ADAPTER_AUTHENTICATED = STATE_LOGGED_IN,
        CONNECTED = STATE_LOGGED_IN, Connected = STATE_LOGGED_IN,
        LOGGING_OUT = STATE_LOGGING_OUT,
        LOGGED_OUT = STATE_LOGGED_OUT, DISCONNECTED = STATE_LOGGED_OUT, Disconnected = STATE_LOGGED_OUT,
        AUTHETICATED_AFTER_CLOSED = STATE_LOGGED_OUT,
        LOGIN_CANCELLED = STATE_LOGIN_CANCELLED, LOGGING_IN_CANCELLED = STATE_LOGIN_CANCELLED,
        UNKNOWN = STATE_UNKNOWN
	}
}
