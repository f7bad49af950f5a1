namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// The groups of a context menu, in the order they are shown; a separator stands between groups.
    /// The files name the same groups in two schemes: the second names are aliases.
    /// </summary>
    public enum MenuGroup
    {
        NEW,
        MENU_GROUP_NEW = NEW,
        GROUP_1,
        Group2,
        REPOSITORY,
        MENU_GROUP_MODIFY,
        LOCAL,
        MENU_GROUP_LOCAL_CHANGE = LOCAL,
        PROPERTIES
    }
}
