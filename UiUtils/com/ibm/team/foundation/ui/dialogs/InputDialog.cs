using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Asks the user for one line of text: a message, a text box with the initial value, OK
    /// (enabled once the text is not blank) and Cancel. Value holds the text, trimmed.
    /// </summary>
    public class InputDialog : RTCDialog
    {
        private readonly TextBox input = new TextBox();
        private readonly DialogButtonPanel buttons = new DialogButtonPanel();

        public InputDialog(DependencyObject parent, string title, string message, string initialValue)
        {
            Title = title;
            Width = 400;
            SizeToContent = SizeToContent.Height;
            WPFUtil.ParentToWin32Window(parent, this);

            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(10);
            TextBlock messageText = new TextBlock();
            messageText.Text = message;
            messageText.TextWrapping = TextWrapping.Wrap;
            messageText.Margin = new Thickness(0, 0, 0, 5);
            input.Text = initialValue ?? string.Empty;
            input.TextChanged += (sender, e) => buttons.EnableActionButton = Value.Length > 0;
            panel.Children.Add(messageText);
            panel.Children.Add(input);
            buttons.SetActionHandler(this);
            buttons.EnableActionButton = Value.Length > 0;
            panel.Children.Add(buttons);
            Content = panel;
            Loaded += (sender, e) =>
            {
                input.Focus();
                input.SelectAll();
            };
        }

        public string Value
        {
            get { return input.Text.Trim(); }
        }
    }
}
