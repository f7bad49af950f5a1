using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Simple class that knows how to find and create images from particular assemblies.
    /// </summary>
    public static class ScmWinExplorerImageCollection
    {
        /// <summary>
        /// The URI pack:// specifies special URI processing for the overall application files.
        /// </summary>
        public const string PACK_NAME = "pack://application:,,,/";

        /// <summary>
        /// A suffix string used for assembly relative image file access, the exact format of which is documented by MS.
        /// </summary>
        private const string COMPONENT_RESOURCE_PATH = ";component/images/";

        /// <summary>
        /// The full path to the images of this assembly.
        /// </summary>
        private static readonly string ASSEMBLY_PATH = "SCMWinExplorer";

        /// <summary>
        /// The fully qualified path to the resources
        /// </summary>
        private static readonly string IMAGE_PATH_PREFIX = PACK_NAME + ASSEMBLY_PATH + COMPONENT_RESOURCE_PATH;

        /// <summary>
        /// Gifs
        /// </summary>
        public const string CHANGE_ICON = @"change_obj.gif";
        public const string CONFLICT_ICON = @"conf_ovr.gif";
        public const string IGNORED_ICON = @"ignored_ovr.gif";
        public const string INCHANGE_ICON = @"inchg_obj.gif";
        public const string OUTCHANGE_ICON = @"outchg_obj.gif";
        public const string LOCK_ICON = @"locks.gif";
        public const string SHARED_ICON = @"version_controlled.gif";
        public const string UNRESOLVED_ICON = @"pending_under.gif";
        public const string READONLY_ICON = @"read-only.gif";

        /// <summary>
        /// Given a name, find its URI.
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static Uri GetImageUri(string iconName)
        {
            try
            {
                return new System.Uri(IMAGE_PATH_PREFIX + iconName, System.UriKind.Absolute);
            }
            catch (Exception e)
            {
                // ignore, return null.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Given a name, create its Image Source. 
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static ImageSource GetImageSource(string iconName)
        {
            Uri uri = GetImageUri(iconName);
            // If GetImageUri returned null, this constructor throws. Callers other than GetImage
            // see that exception rather than a null result.
            BitmapImage image = new BitmapImage(uri);
            return image;
        }

        /// <summary>
        /// Given a name, create an Image object.
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static Image GetImage(string iconName)
        {
            // Any failure while building the source, including a null Uri, is logged and becomes a
            // null Image. Callers must check for null.
            try
            {
                return new System.Windows.Controls.Image()
                {
                    Source = GetImageSource(iconName)
                };
            }
            catch (Exception e)
            {
                // ignore, return null.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.ToString());
                return null;
            }
        }
    }
}
