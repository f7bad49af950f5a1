using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.foundation.ui.explorer.utils
{
    /// <summary>
    /// Shows the Pending Changes desk band (the Explorer bar of PendingChangesExtn) in an Explorer window,
    /// through the shell's window list (Shell.Application).
    /// </summary>
    public static class ShellBrowserUtils
    {
        private const string PendingChangesBand = "{B50850B7-1BD5-447B-87AA-D3007E3567DF}";
        private const int Attempts = 20;

        /// <summary>Opens a new Explorer window on the folder and shows the Pending Changes bar in it.</summary>
        public static void OpenWithPendingChanges(string folder)
        {
            Shell32.ExploreFolder(folder);
            string url = new Uri(folder).AbsoluteUri;
            for (int i = 0; i < Attempts && !ShowBand(w => url.Equals(Property(w, "LocationURL") as string, StringComparison.OrdinalIgnoreCase)); i++)
            {
                Thread.Sleep(250);
            }
        }

        /// <summary>Shows the Pending Changes bar in the Explorer window of the handle.</summary>
        public static void ShowPendingChanges(IntPtr hwnd)
        {
            ShowBand(w => Convert.ToInt64(Property(w, "HWND")) == hwnd.ToInt64());
        }

        private static bool ShowBand(Func<object, bool> isWindow)
        {
            Type shellType = Type.GetTypeFromProgID("Shell.Application");
            if (shellType == null)
            {
                return false;
            }
            object shell = Activator.CreateInstance(shellType);
            foreach (object window in (IEnumerable) shellType.InvokeMember("Windows", BindingFlags.InvokeMethod, null, shell, null))
            {
                if (isWindow(window))
                {
                    window.GetType().InvokeMember("ShowBrowserBar", BindingFlags.InvokeMethod, null, window, new object[] { PendingChangesBand, true });
                    return true;
                }
            }
            return false;
        }

        private static object Property(object window, string name)
        {
            return window.GetType().InvokeMember(name, BindingFlags.GetProperty, null, window, null);
        }
    }
}
