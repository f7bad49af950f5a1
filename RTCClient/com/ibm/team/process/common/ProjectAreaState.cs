namespace com.ibm.team.process.common
{
    /// <summary>
    /// Aliases share values 0 to 3, so ToString on an aliased value may return either name.
    /// </summary>
    public enum ContributorSearchField
    {
        NAME = 0, USER_ID = 1, EMAIL_ID = 2, ALL_FIELDS = 3,
        // the names other versions of the code use
        USERNAME = NAME, USERID = USER_ID, EMAIL = EMAIL_ID, ALL = ALL_FIELDS,
    }

    /// <summary>
    /// Connected and LOGGED_IN are both 1; compare values, not names.
    /// </summary>
    public enum ProjectAreaState
    {
        STATE_INITIAL = 0, STATE_LOGGED_IN = 1, STATE_LOGGED_OUT = 2,
        // the names other versions of the code use
        INITIALIZED = STATE_INITIAL, LOGGED_IN = STATE_LOGGED_IN, Connected = STATE_LOGGED_IN, LoggedOut = STATE_LOGGED_OUT,
    }

}
