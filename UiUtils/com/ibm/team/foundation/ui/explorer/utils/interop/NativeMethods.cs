using System;
using System.Drawing;
using System.Runtime.InteropServices;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.explorer.utils.interop
{
    /// <summary>gdi32: frees the bitmaps handed to Explorer's menus.</summary>
    public static class GDI32
    {
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool DeleteObject(IntPtr hObject);
    }

    /// <summary>user32: the window tree, to tell a desktop window from an Explorer window.</summary>
    public static class WinUser
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();
    }

    /// <summary>Menu bitmaps from icons.</summary>
    public static class BitmapUtils
    {
        /// <summary>
        /// Makes a 32-bit bitmap (transparent background) of the icon for a Win32 menu; the caller frees
        /// it with GDI32.DeleteObject. Returns 0, or -1 when the icon can't be drawn.
        /// </summary>
        public static int CreateBitMapFromHandle(IntPtr iconHandle, ref IntPtr bitmap)
        {
            try
            {
                using (Icon icon = Icon.FromHandle(iconHandle))
                using (Bitmap image = icon.ToBitmap())
                {
                    bitmap = image.GetHbitmap(Color.FromArgb(0, 0, 0, 0));
                    return 0;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                bitmap = IntPtr.Zero;
                return -1;
            }
        }
    }
}
