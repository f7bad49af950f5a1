/*
 * An Explorer context-menu entry. It carries a display name, a type, an enable predicate, an
 * action callback, help text, a grouping and child items. If an icon name is given, the
 * constructor turns a 16x16 icon into a GDI bitmap handle that this object then owns. Dispose
 * releases the children first and then deletes that bitmap.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui.util;
using com.ibm.team.explorer.extensions.common;
using com.ibm.team.foundation.ui.explorer.utils.interop;

namespace com.ibm.team.explorer.scm.data
{
    public sealed class ExplorerMenuItem : ContributedMenuItem, IDisposable
    {
        /// <summary>Where in Explorer the item applies, used as its grouping.</summary>
        public enum SelectionContext
        {
            MULTILEVEL_CONTAINER_CONTEXT = 39,
            MULTILEVEL_CONTAINER_BACKGROUND_CONTEXT = 40
        }

        /// <summary>
        /// IntPtr.Zero means there is no bitmap to release. Dispose and the constructor's failure
        /// paths rely on this.
        /// </summary>
        private IntPtr _hBitMap = IntPtr.Zero;
        /// <summary>
        /// Called with the selected items to decide whether the entry should be enabled.
        /// </summary>
        public delegate bool ShouldEnableHandler(IList<FileItem> items);
        /// <summary>
        /// Called with a window handle and the selected items to carry out the entry's action.
        /// </summary>
        public delegate void DoActionHandler(IntPtr hwnd, IList<FileItem> items);

        public readonly String DisplayName;
        public readonly ShouldEnableHandler ShouldEnable;
        public readonly DoActionHandler Handler;
        public readonly MenuItemType Type;
        public readonly String HelpText;
        public readonly int Grouping;
        /// <summary>
        /// Child items are disposed together with this item.
        /// </summary>
        private ICollection<ExplorerMenuItem> _childMenuItems;
        public IntPtr HBitMap
        {
            get { return _hBitMap; }

            set { _hBitMap = value; }
        }
        public ICollection<ExplorerMenuItem> ChildMenuItems
        {
            get { return _childMenuItems; }
            set { _childMenuItems = value; }
        }

        public ExplorerMenuItem(String displayName, MenuItemType type, ShouldEnableHandler enableHandler, DoActionHandler handler, String helpText, int grouping, String iconName)
        {
            DisplayName = displayName;
            Type = type;
            ShouldEnable = enableHandler;
            Handler = handler;
            HelpText = helpText;
            Grouping = grouping;
            // With no icon name, the bitmap handle stays zero.
            if (!String.IsNullOrEmpty(iconName))
            {
                WrapperIcon handle = null;
                _hBitMap = IntPtr.Zero;
                try
                {
                    handle = ExplorerImageCollection.GetIcon(iconName, 16, 16);
                    //grab the HBITMAP
                    int retv = BitmapUtils.CreateBitMapFromHandle(handle.Ico.Handle, ref _hBitMap);
                    // A return of -1 is treated as failure, and the handle is reset to zero so
                    // Dispose does not try to delete it.
                    if (retv == -1)
                    {
                        _hBitMap = IntPtr.Zero;
                    }
                }
                catch (Exception e)
                {
                    // The exception is only logged, so the menu item is still built.
                    RTCTrace.Exception(e);
                }
                finally
                {
                    // Only the temporary icon wrapper is disposed here. The bitmap made from it is
                    // a separate handle that lives on until Dispose.
                    if (handle != null)
                        handle.Dispose();
                }
            }
            // The child list is created after the icon work, so it exists even when loading the
            // icon failed. Dispose iterates it.
            ChildMenuItems = new List<ExplorerMenuItem>();
        }

        public void Dispose()
        {
            foreach (ExplorerMenuItem item in _childMenuItems)
            {
                item.Dispose();
            }

            bool deleteBitmapResult;
            if (!IntPtr.Zero.Equals(HBitMap))
            {
                deleteBitmapResult = GDI32.DeleteObject(this.HBitMap);
                if (!deleteBitmapResult)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Unable to release GDI Bitmap handle");
                }
                // The handle is cleared after deletion, so a second Dispose call skips the delete.
                this.HBitMap = IntPtr.Zero;
            }
        }
    }
}
