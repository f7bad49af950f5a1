using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// Helpers for WPF windows shown from Explorer, where the owner is often a Win32 window.
    /// </summary>
    public static class WPFUtil
    {
        /// <summary>Makes the Win32 window (Explorer's, say) the owner of the WPF window.</summary>
        public static void ParentToWin32Window(IntPtr hwnd, Window window)
        {
            if (hwnd != IntPtr.Zero && window != null)
            {
                new WindowInteropHelper(window).Owner = hwnd;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        /// <summary>Makes the window that holds parent the owner of the WPF window.</summary>
        public static void ParentToWin32Window(DependencyObject parent, Window window)
        {
            if (parent == null || window == null)
            {
                return;
            }
            Window owner = FindWindow(parent);
            if (owner != null && owner != window)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
        }

        public static bool? ShowModalDialog(Window dialog)
        {
            dialog.ShowInTaskbar = dialog.Owner == null;
            return dialog.ShowDialog();
        }

        /// <summary>
        /// Shows the dialog modally; dialogs that it opens may be modal in their turn and stay in front of it.
        /// </summary>
        public static bool? ShowModalDialogOverridableByChildren(Window dialog)
        {
            dialog.Topmost = false;
            return ShowModalDialog(dialog);
        }

        private static Window FindWindow(DependencyObject element)
        {
            Window window = element as Window ?? Window.GetWindow(element);
            if (window != null)
            {
                return window;
            }
            DependencyObject current = element;
            while (current != null && !(current is Window))
            {
                current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
            }
            return current as Window;
        }
    }
}
