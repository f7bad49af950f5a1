namespace com.ibm.team.explorer.scm.data
{
    /// <summary>
    /// Help contexts of the SCM menu items, used as their grouping in the context menu.
    /// </summary>
    public enum HelpContextEnum
    {
        /// <summary>
        /// Items with the same value group together in the menu. Accept passes 45 directly.
        /// </summary>
        SCM_CHECKIN_AND_UNDO = 41,
        SCM_NEW_CHANGESET = 42,
        SCM_CHECKIN_TO_CHANGESET = 43
    }
}
