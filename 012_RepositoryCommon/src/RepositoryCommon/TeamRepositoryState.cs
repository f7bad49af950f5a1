namespace com.ibm.team.repository.common
{
	public enum TeamRepositoryState
	{
		STATE_INITIAL,
		STATE_LOGGING_IN,
		STATE_LOGIN_PHASE_1,
		STATE_LOGGED_IN,
        STATE_LOGGING_OUT,
        STATE_LOGGED_OUT,
	}
}
