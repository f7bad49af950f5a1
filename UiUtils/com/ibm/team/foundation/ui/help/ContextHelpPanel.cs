/*
 * A fixed-width side panel with a left border. It starts collapsed, so it takes no layout space.
 * SetHelpContent wraps the given element in a viewer that scrolls vertically, and Toggle switches
 * the panel between collapsed and visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>The side panel of a page or dialog that shows its context help; hidden until asked for.</summary>
    public class ContextHelpPanel : UserControl
    {
        public ContextHelpPanel()
        {
            Width = 220;
            Padding = new Thickness(8);
            BorderThickness = new Thickness(1, 0, 0, 0);
            BorderBrush = SystemColors.ControlDarkBrush;
            Background = SystemColors.InfoBrush;
            // Collapsed rather than Hidden, so the page gets the panel's width back until Toggle
            // shows it.
            Visibility = Visibility.Collapsed;
        }

        public void SetHelpContent(UIElement content)
        {
            ScrollViewer viewer = new ScrollViewer();
            viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            viewer.Content = content;
            Content = viewer;
        }

        public void Toggle()
        {
            Visibility = Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
