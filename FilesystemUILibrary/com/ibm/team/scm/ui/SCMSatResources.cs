/*
 * Turns icon file names into pack URIs, BitmapImage sources and WPF Image controls for images
 * embedded under images/ in the SCMSatResources assembly. The constants hold only file names, and
 * a caller passes one through a chain of calls: GetImage wraps GetImageSource, which wraps
 * GetImageUri. URI failures and image-building failures inside GetImage are written as warnings
 * through RTCTrace and come back as null, not as exceptions.
 */
using System;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Static class contains all the SCM icons.
    /// </summary>
    public static class SCMImageCollection
    {
        /// <summary>
        /// Icon file naming convention.
        /// 
        /// For the overlays...
        /// 
        /// IconName_ovr.gif
        /// 
        /// For the icons...
        /// 
        /// IconName_obj.gif
        /// 
        /// For the actions associated to the icons...
        /// 
        /// IconName_co.gif
        /// 
        /// </summary>
        #region Constants

        private static readonly string ASSEMBLY_PATH = "SCMSatResources";

        //The Url is consisted of PackName;Assembly name/Folder name/File name
        //The following is for URL without assembly, i.e. folder and file names
        public const string PACK_NAME = "pack://application:,,,/";
        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        /// <summary>
        /// In pack URI syntax, ";component" marks the following path as a resource inside the
        /// assembly named just before it.
        /// </summary>
        private const string COMPONENT_RESOURCE_PATH = ";component/images/";
        public const string FORWARD_SLASH = "/";
        public const string BACKWARD_SLASH = "\\";
        public const string CURRENT_ICON = "current_ovr.gif";
        /// <summary>
        /// Some names are static fields rather than const, so they can be reassigned at run time,
        /// and later lookups then use the new file name.
        /// </summary>
        public static string SYM_LINK_ICON = "symbolic_link.gif";

        public const string PROJECT_AREA_ICON = "projectarea_obj.gif";
        public  const string TEAM_AREA_ICON   = "teamarea_obj.gif";

        public const string STREAMS_ICON     = "streams_obj.gif";
        public const string STREAM_ICON      = "stream_obj.gif";
        public const string NEW_STREAM_ICON  = "new_strm_pal16.gif";
        
        /// <summary>
        /// The plain component constants point at the "_unld" files and the LOAD constants at files
        /// without it, so choosing the wrong constant gives the other picture.
        /// </summary>
        public const string COMPONENT_ICON            = "compont_unld_obj.gif";
        public const string TEAM_COMPONENT_ICON       = "teamcompnt_unld_obj.gif";
        public const string COMPONENT_LOAD_ICON       = "compont_obj.gif";
        public const string TEAM_COMPONENT_LOAD_ICON  = "teamcompnt_obj.gif";
        public const string COMPONENT_CREATE_ICON     = "create_compont.gif";
        public const string COMPONENT_FOLDER_ICON     = "compts_obj.gif";

        public const string NEW_BASELINE_ICON   = "create_baseline.gif";

        public const string MYWORKSPACES_ROOT_ICON = "workspaces_obj.gif";
        public const string WORKSPACE_ICON      = "workspace_obj.gif";
        public const string WORKSPACE_GROUP_REPO_ICON = "jazz-src-repo_obj.gif";
        public const string NEW_WORKSPACE_ICON  = "new_wrksp_pal16.gif";
        public const string FOLDER_ICON         = "folder_obj.gif";
        public const string OPEN_FOLDER_ICON    = "open_folder_obj.gif";
        public const string SANDBOX_HISTORY_ROOT_ICON    = "sandbox-history_obj.gif";
        public const string SANDBOX_ICON        = "sandbox_obj.gif";
        public static string CURRENT_SANDBOX_ICON = "current-sandbox_obj.gif";
 
        public const string FILE_ICON           = "file_obj.gif";

        public const string CHANGE_EXPLORER_ICON = "chg_explorer.gif";
        public const string CHANGESET_ICON      = "change_obj.gif";
        public const string SNAPSHOT_ICON       = "snapshot_obj.gif";

        public const string REFRESH_ICON        = "refresh_co.gif";
        public const string DELETE_ICON         = "delete_edit.gif";
        public const string REMOVE_ICON         =   "remove_co.gif";
        public static string COLLAPSE_ALL_ICON   = "collapseAll.gif";
        public static string EXPAND_ALL_ICON = "expandall.gif";
        public const string USER_ICON           = "presence_offline.gif";

        /// <summary>
        /// Overlay files follow the "_ovr" naming from the summary above.
        /// </summary>
        public const string USER_OVERLAY        = "user_ovr.gif";
        public const string PERSONAL_COMP_OVERLAY   = "personal_comp_ovr.gif";
        public const string PROJECT_COMP_OVERLAY    = "projcompnt_ovr.gif";
        public const string MY_COMP_OVERLAY         = "mycompnt_ovr.gif";
        
        public const string REPOSITORYFILES_ICON ="filesystem_view.gif";

        public const string LOAD_AS_ICON = "load_as.gif";
        public static string LOCATECHANGESET_ICON = "locate-chg-sets_obj.gif";
        public static string GENERATE_LOAD_RULES_ICON = "load-rule_co.gif";

        /// <summary>
        /// These are .png files rather than .gif. The extension is part of the name and passes
        /// through unchanged, so GetImageUri(LCS_MATCH_HALF_FULL) ends in
        /// "images/match-half_obj.png".
        /// </summary>
        public static string LCS_MATCH_FULL = "match-full_obj.png";
        public static string LCS_MATCH_THREE_FULL = "match-threequater_obj.png";
        public static string LCS_MATCH_HALF_FULL = "match-half_obj.png";
        public static string LCS_MATCH_QUARTER_FULL = "match-quater_obj.png";
        public static string LCS_MATCH_EMPTY = "match-empty_obj.png";


        public const string VERSION_CONTROLLED_ICON = "version_controlled.gif";

        public const string IGNORED_ICON =  "ignored_ovr.gif";
        public const string UNRESOLVED_ICON = "pending_under.gif";
        public const string INCOMING_ICON = "in_ovr.gif";
        public const string INCOMING_OUTOING_ICON = "inout_ovr.gif";
        public const string OUTOING_ICON = "out_ovr.gif";

        public const string CONFLICT_ICON = "merconflic_ovr.gif";
        public const string POTENTIAL_CONFLICT_ICON = "conf_ovr.gif";
        public const string LOCK_ICON = "lock_orange_ovr.gif";
        public const string LOCK_BLUE_ICON = "lock_blue_ovr.gif";
        
        public static string USER = "user_obj.gif";

        public static string ACTION_LOCK_RESOURCE = "locks.gif";
        public static string ACTION_UNLOCK_RESOURCE = "unlock.gif";
        public static string ACTION_CHECK_IN_RESOURCE = "checkin_chnge.gif";
        public static string ACTION_DELIVER_RESOURCE = "deliver_action.gif";

        public static string OPEN_SANDBOX_PROJECT_ICON = "sandbox-project_co.gif";
        public static string EXPLORE_SANDBOX_ICON = "sandbox-explorer_co.gif";
        public static string OPEN_SANDBOX_IN_EXPLORER_ICON = "windows-explorer_co.gif";
        #endregion

        public static Uri GetImageUri(string iconName)
        {
            try
            {
                return new Uri(IMAGE_PATH_PREFIX + iconName, UriKind.Absolute);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                return null;
            }
            
        }

        public static ImageSource GetImageSource(string iconName)
        {
           Uri uri = GetImageUri(iconName);
           // Not guarded: if GetImageUri returned null, the BitmapImage constructor throws
           // ArgumentNullException. GetImage catches that, but direct callers of this method must
           // handle it.
           return new BitmapImage(uri);
        }


        /// <summary>
        /// Creates a new Image on every call, because a WPF element can have only one parent. Reuse
        /// the result in just one place in the visual tree.
        /// </summary>
        public static Image GetImage(string iconName)
        {
            try
            {
                Image image = new Image();
                image.Source = GetImageSource(iconName);
                return image;
            }
            catch (Exception ex)
            {
                // Reached both by exceptions from GetImageSource and by exceptions from building
                // the Image. The Warning message only appears when one of RTCTrace's switches is
                // at Warning or higher.
                RTCTrace.Msg(TraceLevel.Warning, ex.ToString());
                return null;
            }

        }
    } //SCMImageCollection
} //Namespace com.ibm.team.scm.ui
