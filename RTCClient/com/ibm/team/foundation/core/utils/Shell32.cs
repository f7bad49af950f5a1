using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// Tells Explorer that items changed (so it asks again for overlays and columns) and opens
    /// files and folders the way Explorer does.
    /// </summary>
    public static class Shell32
    {
        private const int SHCNE_UPDATEDIR = 0x00001000;
        private const int SHCNE_UPDATEITEM = 0x00002000;
        private const int SHCNE_ATTRIBUTES = 0x00000800;
        private const uint SHCNF_PATHW = 0x0005;
        private const uint SHCNF_FLUSHNOWAIT = 0x3000;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern void SHChangeNotify(int wEventId, uint uFlags, string dwItem1, IntPtr dwItem2);

        public static void RefreshItemInExplorer(string path)
        {
            Notify(SHCNE_UPDATEITEM, path);
        }

        public static void RefreshFolderInExplorer(string path)
        {
            Notify(SHCNE_UPDATEDIR, path);
        }

        public static void RefreshFolderAttributesInExplorer(string path)
        {
            Notify(SHCNE_ATTRIBUTES, path);
        }

        /// <summary>Opens an Explorer window with the folder tree on the folder.</summary>
        public static void ExploreFolder(string path)
        {
            Start("explorer.exe", "/e,\"" + path + "\"");
        }

        /// <summary>Opens an Explorer window on the folder.</summary>
        public static void OpenFolder(string path)
        {
            Start("explorer.exe", "\"" + path + "\"");
        }

        /// <summary>Opens an Explorer window on the folder of the item with the item selected.</summary>
        public static void DisplayWindow(string path)
        {
            Start("explorer.exe", "/select,\"" + path + "\"");
        }

        /// <summary>Opens the file with the program the user associated with its type.</summary>
        public static void OpenFile(string path)
        {
            ProcessStartInfo info = new ProcessStartInfo(path);
            info.UseShellExecute = true;
            Process.Start(info);
        }

        private static void Notify(int eventId, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            RTCTrace.Msg(TraceLevel.Verbose, "Shell32: change notification " + eventId + " for " + path);
            SHChangeNotify(eventId, SHCNF_PATHW | SHCNF_FLUSHNOWAIT, path, IntPtr.Zero);
        }

        private static void Start(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments);
            info.UseShellExecute = true;
            Process.Start(info);
        }
    }
}
