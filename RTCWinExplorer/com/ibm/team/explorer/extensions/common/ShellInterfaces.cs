using System;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.common
{
    // The Windows shell's COM interfaces that Explorer calls on a desk band, a view and an icon
    // overlay handler, declared as shobjidl.h / ocidl.h define them (inherited methods repeated first),
    // with the return types the implementing classes give them.

    /// <summary>IDeskBand (: IDockingWindow : IOleWindow): a band object in an Explorer bar.</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("EB0FE172-1A3A-11D0-89B3-00A0C90A90AC")]
    public interface IDeskBand
    {
        void GetWindow(out IntPtr phwnd);

        void ContextSensitiveHelp([In] bool fEnterMode);

        void ShowDW([In] bool fShow);

        void CloseDW([In] UInt32 dwReserved);

        void ResizeBorderDW(IntPtr prcBorder, IntPtr punkToolbarSite, bool fReserved);

        void GetBandInfo(UInt32 dwBandID, UInt32 dwViewMode, ref DESKBANDINFO pdbi);
    }

    /// <summary>IInputObject: a band's keyboard focus and accelerators.</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("68284FAA-6A48-11D0-8C78-00C04FD918B4")]
    public interface IInputObject
    {
        void UIActivateIO(bool fActivate, ref MSG pMsg);

        [PreserveSig]
        Int64 HasFocusIO();

        [PreserveSig]
        Int64 TranslateAcceleratorIO(ref MSG lpMsg);
    }

    /// <summary>IInputObjectSite: the host told of its band's focus changes.</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("F1DB8392-7331-11D0-8C99-00A0C92DBFE8")]
    public interface IInputObjectSite
    {
        [PreserveSig]
        Int32 OnFocusChangeIS(IntPtr punkObj, Int32 fSetFocus);
    }

    /// <summary>IObjectWithSite: the host hands the band its site.</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352")]
    public interface IObjectWithSite
    {
        void SetSite([In, MarshalAs(UnmanagedType.IUnknown)] Object pUnkSite);

        [PreserveSig]
        Int64 GetSite(ref Guid riid, out IntPtr ppvSite);
    }

    /// <summary>IPersist: the class id written to the CLSID the host points to.</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000010C-0000-0000-C000-000000000046")]
    public interface IPersist
    {
        void GetClassId(IntPtr pClassID);
    }

    /// <summary>IShellIconOverlayIdentifier: an icon overlay handler.</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C6C4200-C589-11D0-999A-00C04FD655E1")]
    public interface IShellIconOverlayIdentifier
    {
        [PreserveSig]
        long IsMemberOf([MarshalAs(UnmanagedType.LPWStr)] string pwszPath, uint dwAttrib);

        [PreserveSig]
        long GetOverlayInfo(IntPtr pwszIconFile, int cchMax, IntPtr pIndex, IntPtr pdwFlags);

        [PreserveSig]
        long GetPriority(IntPtr pIPriority);
    }
}
