using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace com.ibm.team.explorer.extensions
{
    /// <summary>
    /// The window Explorer gets from a desk band or a view (a WinForms control, whose Handle is
    /// handed out), showing the extension's WPF content over its whole area.
    /// </summary>
    public class WPFControlContainer : UserControl
    {
        public WPFControlContainer(UIElement wpfControl)
        {
            WpfControl = wpfControl;
            ElementHost host = new ElementHost();
            host.Dock = DockStyle.Fill;
            host.Child = wpfControl;
            Controls.Add(host);
        }

        /// <summary>The WPF content shown.</summary>
        public UIElement WpfControl { get; private set; }
    }
}
