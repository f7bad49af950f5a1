using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.explorer.utils
{
    /// <summary>
    /// The icons and images of the Explorer extensions, files in the "images" folder beside the
    /// assembly; subclasses name the files. A missing file gives a blank icon of the asked size.
    /// </summary>
    public class ExplorerImageCollection
    {
        public const string IMAGES_FOLDER = "images";

        public static string GetImagePath(string name)
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(Path.Combine(folder, IMAGES_FOLDER), name);
        }

        public static Uri GetImageUri(string name)
        {
            return new Uri(GetImagePath(name), UriKind.Absolute);
        }

        public static WrapperIcon GetIcon(string name, int width, int height)
        {
            string path = GetImagePath(name);
            if (File.Exists(path))
            {
                try
                {
                    return new WrapperIcon(new Icon(path, width, height));
                }
                catch (Exception e)
                {
                    RTCTrace.Exception(e);
                }
            }
            RTCTrace.Msg(TraceLevel.Warning, "ExplorerImageCollection: no image " + path + ", a blank one stands in");
            using (Bitmap blank = new Bitmap(width, height))
            {
                IntPtr handle = blank.GetHicon();
                return new WrapperIcon(Icon.FromHandle(handle));
            }
        }
    }
}
