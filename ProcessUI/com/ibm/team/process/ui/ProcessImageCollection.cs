using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui
{
    /// <summary>
    /// The images of the process and repository views (files in the "images" folder beside the
    /// assembly); a missing file gives a blank image.
    /// </summary>
    public class ProcessImageCollection : ExplorerImageCollection
    {
        public static Image GetImage(string name)
        {
            Image image = new Image();
            string path = GetImagePath(name);
            if (File.Exists(path))
            {
                image.Source = new BitmapImage(GetImageUri(name));
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ProcessImageCollection: no image " + path + ", a blank one stands in");
            }
            return image;
        }
    }
}
