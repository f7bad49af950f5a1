/*
 * Holds the icon file names that menu providers pass to ExplorerImageCollection.GetImagePath to
 * resolve menu item images, one static string per Explorer command such as share or disconnect.
 */
namespace com.ibm.team.explorer.scm.ui.util
{
    using System;

    using com.ibm.team.foundation.ui.explorer.utils;

    public sealed class ImageCollection : ExplorerImageCollection
    {
        /// <summary>
        /// Each value is a bare file name; the base class's GetImagePath turns it into a path, as
        /// the share and disconnect menu items do.
        /// </summary>
        public static String ACCEPT_MENUICON = "accept-menu.ico";
        public static String ADDTOIGNORELIST_MENUICON = "add-ignorelist-menu.ico";
        public static String CHECKIN_MENUICON = "checkin-menu.ico";
        public static String CHECKIN_COMMENT_MENUICON = "check-in-comment.ico";
        public static String DELIVER_MENUICON = "deliver-menu.ico";
        public static String DISCONNECT_MENUICON = "disconnect-menu.ico";
        public static String HISTORY_MENUICON = "history-menu.ico";
        public static String LOCK_MENUICON = "lock-menu.ico";
        public static String MOVE_MENUICON = "move-menu.ico";
        public static String PROPERTIES_MENUICON = "properties-menu.ico";
        public static String REFRESH_MENUICON = "refresh-menu.ico";
        public static String REMOVEIGNORELIST_MENUICON = "remove-ignorelist-menu.ico";
        public static String RENAME_MENUICON = "rename-menu.ico";
        public static String SETSANDBOX_MENUICON = "set-sandbox-menu.ico";
        public static String SHARE_MENUICON = "share-menu.ico";
        public static String STATUS_MENUICON = "status-menu.ico";
        public static String UNDO_MENUICON = "undo-menu.ico";
        public static String UNLOCK_MENUICON = "unlock-menu.ico";
    }

}
