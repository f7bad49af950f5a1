namespace com.ibm.team.explorer.scm.data
{
    /// <summary>
    /// The kind of an ExplorerMenuItem: a command, or a popup that shows its ChildMenuItems.
    /// The other names are those of older menu providers, kept as aliases.
    /// </summary>
    public enum MenuItemType
    {
        Menuitem,
        Popupitem,
        /// <summary>
        /// Each alias equals one of the two values above, so a switch cannot have both an alias and
        /// its target as cases.
        /// </summary>
        MENUITEM = Menuitem,
        MenuAction = Menuitem,
        Submenu = Menuitem,
        MenuList = Popupitem,
        AbstractMenu = Popupitem
    }
}
