using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    /// <summary>DESKBANDINFO (shobjidl.h): the sizes, title and mode a band gives its host.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DESKBANDINFO
    {
        public DBI_MASK dwMask;
        public POINTL ptMinSize;
        public POINTL ptMaxSize;
        public POINTL ptIntegral;
        public POINTL ptActual;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public String wszTitle;
        public UInt32 dwModeFlags;
        public Int32 crBkgnd;
    }

    /// <summary>The DBIM_* flags: the members of DESKBANDINFO the host asks for.</summary>
    [Flags]
    public enum DBI_MASK : uint
    {
        MINSIZE = 0x0001,
        MAXSIZE = 0x0002,
        INTEGRAL = 0x0004,
        ACTUAL = 0x0008,
        TITLE = 0x0010,
        MODEFLAGS = 0x0020
    }

    /// <summary>POINTL (windef.h).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINTL
    {
        public Int32 x;
        public Int32 y;

        public POINTL(Int32 x, Int32 y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>MSG (winuser.h): a window message; its point is a POINT, laid out as POINTL.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        public IntPtr hwnd;
        public UInt32 message;
        public IntPtr wParam;
        public IntPtr lParam;
        public UInt32 time;
        public POINTL pt;
    }

    /// <summary>The HRESULTs the extensions answer.</summary>
    public static class Generic
    {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
    }

    /// <summary>The user32.dll calls that hand a host's message to the extension's window.</summary>
    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern bool TranslateMessage(ref MSG lpMsg);

        [DllImport("user32.dll")]
        public static extern IntPtr DispatchMessage(ref MSG lpMsg);
    }
}
