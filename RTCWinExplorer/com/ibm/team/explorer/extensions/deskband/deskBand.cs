using com.ibm.team.foundation.ui.explorer.client;
using com.ibm.team.explorer.extensions.common;
using Microsoft.Win32;
using System;
using System.Windows.Forms;
using System.Windows;
using System.Runtime.InteropServices;

namespace com.ibm.team.explorer.extensions.deskband
{
    /// <summary>
    /// Not COM-visible itself; each derived class carries the Guid and ComVisible attributes.
    /// </summary>
    [ComVisible(false)]
    public abstract class DeskBandExtensionBase : UIEnvironmentInitializer, IDeskBand, IInputObject, IObjectWithSite, IPersist
    {
        protected abstract string GetTitle();
        public abstract Guid GetGuid();
        private UserControl m_form;
        private string m_guid = "";
        private string m_title = "";
        /// <summary>
        /// Set by the shell through SetSite; HandleFocusChanged reports focus changes to this
        /// object.
        /// </summary>
        private Object m_site;
        private UInt32 BandId;
        /// <summary>
        /// Only decides which component category RegisterFunc writes.
        /// </summary>
        private Position m_pos;

        public DeskBandExtensionBase()
        {
        }


        /// <summary>
        /// Must run before the interface methods are used; until then m_form is null and the
        /// guarded methods return early.
        /// </summary>
        public void Initialize(String uuid, String title, UserControl form, Position pos)
        {
            m_form = form;
            m_guid = uuid;
            m_title = title;
            m_pos = pos;

            m_form.GotFocus += new System.EventHandler(GotFocusHandler);
            m_form.LostFocus += new System.EventHandler(LostFocusHandler);
        }

        protected void GotFocusHandler(System.Object sender, System.EventArgs e)
        {
            HandleFocusChanged();
        }
        protected void LostFocusHandler(System.Object sender, System.EventArgs e)
        {
            HandleFocusChanged();
        }
        protected void KeyBoardFocusChangedWithinEventHandler(System.Object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            HandleFocusChanged();
        }

        /// <summary>
        /// Reports 1 to the input site when focus is inside the form and 0 when it has left.
        /// Nothing is sent if there is no form or no site.
        /// </summary>
        private void HandleFocusChanged()
        {
            if (CheckFormValidity() == false)
                return;

            IInputObjectSite pInputSite = null;
            IntPtr me = IntPtr.Zero; ;
            // The cast fails when no site or an unsuitable site was set; the exception is
            // swallowed and no notification is sent.
            try
            {
                pInputSite = (IInputObjectSite)m_site;
                me = Marshal.GetIUnknownForObject(this);
            }
            catch (Exception) { }

            if (pInputSite == null || me == IntPtr.Zero)
                return;

            if (m_form.ContainsFocus == false)
            {
                pInputSite.OnFocusChangeIS(me, 0);
            }
            else
            {
                pInputSite.OnFocusChangeIS(me, 1);
            }
        }

        /// <summary>
        /// Method called by IPersistDWParent->GetBandInfo.
        /// </summary>
        /// <param name="dwBandID">Release 3.0: Reserved; must be 0.</param>
        /// <param name="dwViewMode">Release 3.0: Reserved; must be 0.</param>
        /// <param name="pdbi">DESKBANDINFO structure. Specific members of 
        /// the structure should be filled depending on the members specified in the dwMask member of pdbi.</param>
        public void GetBandInfo(UInt32 dwBandID, UInt32 dwViewMode, ref DESKBANDINFO pdbi)
        {
            // Initialisation size possible:

            /* Minimal Size : */
            if ((pdbi.dwMask & DBI_MASK.MINSIZE) == DBI_MASK.MINSIZE)
                pdbi.ptMinSize = new POINTL(m_form.Size.Height, m_form.Size.Width); //-->limit to final control size.

            /* Maximal Size : */
            if ((pdbi.dwMask & DBI_MASK.MAXSIZE) == DBI_MASK.MAXSIZE)
                pdbi.ptMaxSize.y = 300;

            /* Integral Size (?) */
            if ((pdbi.dwMask & DBI_MASK.INTEGRAL) == DBI_MASK.INTEGRAL)
                pdbi.ptIntegral.y = 1;

            /* Actual Size : */
            if ((pdbi.dwMask & DBI_MASK.ACTUAL) == DBI_MASK.ACTUAL)
                pdbi.ptActual = new POINTL(m_form.Size.Height, m_form.Size.Width);

            /* Title of the Band: */
            if ((pdbi.dwMask & DBI_MASK.TITLE) == DBI_MASK.TITLE)
                pdbi.wszTitle = m_title;

            /* Mode (Options) of the band: */
            if ((pdbi.dwMask & DBI_MASK.MODEFLAGS) == DBI_MASK.MODEFLAGS)
                pdbi.dwModeFlags = 24u;
        }

        /// <summary>
        ///  Called by DeskBand.Show() to display the deskband window.
        /// </summary>
        /// <param name="fShow">true if the window is to be shown.false if it is to be hidden.
        /// True by default for a first call.Revert to the previous value each time.</param>
        public void ShowDW(bool fShow)
        {
            if (CheckFormValidity() == false)
                return;

            if (fShow)
            {
                m_form.Show();
            }
            else
            {
                m_form.Hide();
            }
        }


        public void CloseDW(UInt32 dwReserved)
        {
            if (CheckFormValidity() == false)
                return;

            if (m_form.IsDisposed == false)
            {
                m_form.Dispose();
                // Nulled after disposal, so later calls fail CheckFormValidity instead of touching
                // a disposed control.
                m_form = null;
            }
        }

        public void ResizeBorderDW(IntPtr rect, IntPtr punkToolbarSite, bool fReserved)
        {
            //Not used interface
        }

        public void GetWindow(out IntPtr phwnd)
        {
            // Zero is the out value when the form is missing or disposed.
            phwnd = IntPtr.Zero;
            if (CheckFormValidity() == false)
                return;

           phwnd = m_form.Handle;
        }

        public void ContextSensitiveHelp(bool fEnterMode)
        {
            // Not needed
        }


        public Int64 HasFocusIO()
        {
            // S_OK means focus is inside the band; S_FALSE covers every other case, including a
            // missing form.
            if (CheckFormValidity() == false)
                return (Int64)Generic.S_FALSE;

            if (m_form.ContainsFocus)
                return (Int64)Generic.S_OK;

            return (Int64)Generic.S_FALSE;
        }

        public Int64 TranslateAcceleratorIO(ref MSG lpMsg)
        {
            if (CheckFormValidity() == false)
                return (Int64)Generic.S_FALSE;

            // Once the form is valid, every message is translated, dispatched and reported as
            // handled.
            User32.TranslateMessage(ref lpMsg);
            User32.DispatchMessage(ref lpMsg);
            return (Int64)Generic.S_OK;
        }


        public void UIActivateIO(bool fActivate, ref MSG pMsg)
        {
            // Deactivation is ignored; only activation moves focus to the form.
            if (fActivate.CompareTo(true) == 0)
            {
                if (CheckFormValidity() == false) 
                    return;

                m_form.Focus();
            }
        }

        private bool CheckFormValidity()
        {
            // False before Initialize and after CloseDW has disposed the form.
            if (m_form == null || m_form.IsDisposed)
                return false;

            return true;
        }

       

        /* IObjectWithSite impl */

        public void SetSite(Object pUnkSite)
        {
            IntPtr pUnk=IntPtr.Zero;
            if (m_site != null)
            {
                // GetIUnknownForObject adds a reference, and the Release that follows balances it.
                pUnk = Marshal.GetIUnknownForObject(m_site);
                Marshal.Release(pUnk);
            }

            // With a null site the method returns here and m_site keeps its earlier value.
            if (pUnkSite == null)
                return;

            m_site = pUnkSite;
            pUnk = Marshal.GetIUnknownForObject(m_site);
            Marshal.AddRef(pUnk);
        }

        public Int64 GetSite(ref Guid riid, out IntPtr ppvSite)
        {
            IntPtr pUnk = Marshal.GetIUnknownForObject(m_site);
            int hr = Marshal.QueryInterface(pUnk, ref riid, out ppvSite);
            // Returns E_NOINTERFACE (0x80004002) when the site lacks the requested interface.
            if (hr != Generic.S_OK)
                return 0x80004002L;

            return (Int64)Generic.S_OK;
        }

        /* Static functions for WinHelper Registration/Unregistration */
        /// <summary>
        /// Method called for registering a new Deskband in the Shell or Toolbar.
        /// </summary>
        /// <param name="t">the deskband Type to register.</param>
        public void RegisterFunc(Type t)
        {
            // The registry key uses the braces form of the type's GUID, for example
            // "{B50850B7-1BD5-447B-87AA-D3007E3567DF}".
            string clsid = t.GUID.ToString("B");
            RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID\\" + clsid);

            key.SetValue("", GetTitle());
            RegistryKey impl = key.CreateSubKey("Implemented Categories");
            // Vertical bands get the vertical band category and all other positions get the
            // horizontal one.
            if(m_pos.Equals(Position.M_VERTICAL) )
                impl.CreateSubKey("{00021493-0000-0000-C000-000000000046}");
            else
                impl.CreateSubKey("{00021494-0000-0000-C000-000000000046}");
 
            key.SetValue("Name", GetTitle());
            key.Close();
        }

        /// <summary>
        /// Method called for unregistering a new Deskband in the Shell or Toolbar.
        /// </summary>
        /// <param name="t">the deskband Type to unregister.</param>
        public void UnRegisterFunc(Type t)
        {
            string clsid = t.GUID.ToString("B");
            // CreateSubKey opens CLSID, or creates it if it is missing. DeleteSubKeyTree throws if
            // the class key does not exist.
            RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID");
            key.DeleteSubKeyTree(clsid);
        }

        /// <summary>
        /// If CCW has RegisterFunctionCalled and Unregister.. this
        /// method is called (when regsvr32 is completed) to return 
        /// the GUID as binary form for COM use. 
        /// </summary>
        /// <param name="loc">IntPtr location to copy GUID of the deskband to register/unregister.</param>
        public void GetClassId(IntPtr loc)
        {
            // A null destination gets nothing written to it.
            if (loc == IntPtr.Zero)
                return;

            // Copies the 16 bytes of Guid.ToByteArray, which is the in-memory GUID layout, so loc
            // must hold at least 16 bytes.
            Guid g = new Guid(GetGuid().ToString("B"));
            Byte[] byteguid = g.ToByteArray();
            Marshal.Copy(byteguid, 0, loc, byteguid.Length);
        }

    }

    /// <summary>
    /// Simple enum allowing to choose in which position the deskband will be (horizontal / vertical).
    /// </summary>
    public enum Position : int { M_HORIZONTAL, M_VERTICAL, Bottom = M_HORIZONTAL };
}
