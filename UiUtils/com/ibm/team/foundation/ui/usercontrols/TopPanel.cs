/*
 * Shows a wrapping summary text and, below it in the same vertical stack, a red error text.
 * OnError swaps the summary for the error, and ClearError empties the error and brings the summary
 * back. Both text blocks live as long as the control, so a PanelSummary set while an error is
 * shown reappears unchanged after ClearError.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>The band at the top of a page or dialog: its summary, or an error that replaces it.</summary>
    public class TopPanel : UserControl
    {
        private readonly TextBlock summary = new TextBlock();
        private readonly TextBlock error = new TextBlock();

        public TopPanel()
        {
            Background = SystemColors.WindowBrush;
            Padding = new Thickness(10);
            summary.TextWrapping = TextWrapping.Wrap;
            error.TextWrapping = TextWrapping.Wrap;
            error.Foreground = Brushes.Red;
            // The error starts collapsed, so a new panel shows only the summary. Collapsed also
            // takes no layout space, unlike Hidden.
            error.Visibility = Visibility.Collapsed;
            StackPanel panel = new StackPanel();
            panel.Children.Add(summary);
            panel.Children.Add(error);
            Content = panel;
        }

        public string PanelSummary
        {
            get { return summary.Text; }
            set { summary.Text = value; }
        }

        public void OnError(string message)
        {
            error.Text = message;
            error.Visibility = Visibility.Visible;
            summary.Visibility = Visibility.Collapsed;
        }

        public void ClearError()
        {
            error.Text = string.Empty;
            error.Visibility = Visibility.Collapsed;
            summary.Visibility = Visibility.Visible;
        }
    }
}
