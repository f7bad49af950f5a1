/*
 * Adds under the message a toggle button and a list box bound to details, the list starting
 * collapsed. Each click flips the list between shown and collapsed and relabels the button with
 * what its next click will do.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// A BasicMessageDialog with a list of details (paths, say) that a button shows and hides.
    /// </summary>
    public class BasicMessageDialogWithToggleDetails : BasicMessageDialog
    {
        public BasicMessageDialogWithToggleDetails(DependencyObject parent, string title, string message, IList<string> details,
            Icon icon, MessageBoxResult[] buttons, MessageBoxResult defaultResult, string[] buttonLabels)
            : base(parent, title, message, icon, buttons, defaultResult, buttonLabels)
        {
            ListBox list = new ListBox();
            list.ItemsSource = details;
            // Caps the list's height so a long list scrolls inside it while the dialog's height
            // still follows its content.
            list.MaxHeight = 200;
            list.Visibility = Visibility.Collapsed;
            Button toggle = new Button();
            toggle.Content = UiUtilsCommonResources.ShowDetails;
            toggle.HorizontalAlignment = HorizontalAlignment.Left;
            toggle.Margin = new Thickness(0, 10, 0, 5);
            toggle.Click += (sender, e) =>
            {
                // Decided from the list's current visibility, so it starts with "show" on the
                // first click.
                bool show = list.Visibility != Visibility.Visible;
                list.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
                toggle.Content = show ? UiUtilsCommonResources.HideDetails : UiUtilsCommonResources.ShowDetails;
            };
            StackPanel panel = new StackPanel();
            panel.Children.Add(toggle);
            panel.Children.Add(list);
            SetDialogContent(panel);
        }
    }
}
