/*
 * Builds a fixed-width message window in code: a DockPanel holding a right-aligned row of buttons
 * docked at the bottom, an optional icon docked left, and the message with a slot for extra
 * content filling the rest. Result starts as the default choice. A button click records its own
 * result, raises ButtonClickEvent with ModelessData and then closes the window. Subclasses put
 * their own elements under the message through SetDialogContent.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// A message box made of WPF: an icon, a message, optional content and a row of buttons,
    /// each standing for a MessageBoxResult; Result holds the one pressed (or the default).
    /// </summary>
    public class BasicMessageDialog : Window
    {
        /// <summary>
        /// Ready-made button sets for the buttons parameter; the order in the array is the order of
        /// the buttons on screen, left to right.
        /// </summary>
        public static readonly MessageBoxResult[] OK = { MessageBoxResult.OK };
        public static readonly MessageBoxResult[] OK_Cancel = { MessageBoxResult.OK, MessageBoxResult.Cancel };
        public static readonly MessageBoxResult[] Yes_No = { MessageBoxResult.Yes, MessageBoxResult.No };

        /// <summary>The choice of the user, with the data the dialog was given for a modeless use.</summary>
        public class ButtonClickEventArgs : EventArgs
        {
            public ButtonClickEventArgs(MessageBoxResult result, object modelessData)
            {
                Result = result;
                ModelessData = modelessData;
            }

            public MessageBoxResult Result { get; private set; }

            public object ModelessData { get; private set; }
        }

        private readonly DockPanel body = new DockPanel();
        private readonly ContentControl content = new ContentControl();

        public BasicMessageDialog(DependencyObject parent, string title, string message, Icon icon,
            MessageBoxResult[] buttons, MessageBoxResult defaultResult)
            : this(parent, title, message, icon, buttons, defaultResult, null)
        {
        }

        /// <param name="buttonLabels">the labels of the buttons, in their order; null for the usual words</param>
        public BasicMessageDialog(DependencyObject parent, string title, string message, Icon icon,
            MessageBoxResult[] buttons, MessageBoxResult defaultResult, string[] buttonLabels)
        {
            Title = title;
            // Set before anything is shown, so a window closed without a button click reports
            // defaultResult.
            Result = defaultResult;
            Width = 450;
            // Only the width is fixed; the height follows the content.
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WPFUtil.ParentToWin32Window(parent, this);

            StackPanel buttonRow = new StackPanel();
            buttonRow.Orientation = Orientation.Horizontal;
            buttonRow.HorizontalAlignment = HorizontalAlignment.Right;
            buttonRow.Margin = new Thickness(10);
            for (int i = 0; i < buttons.Length; i++)
            {
                // A fresh local on each pass, so each click handler captures its own result rather
                // than the loop counter, which would equal buttons.Length once the loop ends.
                MessageBoxResult result = buttons[i];
                Button button = new Button();
                // A label is used only where one exists at that index: OK_Cancel with labels
                // {"Save"} shows "Save", then the usual word for Cancel.
                button.Content = buttonLabels != null && i < buttonLabels.Length ? buttonLabels[i] : Label(result);
                button.MinWidth = 75;
                button.Margin = new Thickness(5, 0, 0, 0);
                // If defaultResult is none of the buttons, no button is the default.
                button.IsDefault = result == defaultResult;
                // Both Cancel and No act as the cancel button, so in Yes_No it is the No button.
                button.IsCancel = result == MessageBoxResult.Cancel || result == MessageBoxResult.No;
                button.Click += (sender, e) => OnButton(result);
                buttonRow.Children.Add(button);
            }
            // The button row is added first so it claims the bottom before the last child fills
            // the space that is left.
            DockPanel.SetDock(buttonRow, Dock.Bottom);
            body.Children.Add(buttonRow);

            if (icon != null)
            {
                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                // Builds a WPF bitmap from the icon's handle; the Icon itself stays with the
                // caller.
                image.Source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                image.Width = 32;
                image.Height = 32;
                image.Margin = new Thickness(10);
                image.VerticalAlignment = VerticalAlignment.Top;
                DockPanel.SetDock(image, Dock.Left);
                body.Children.Add(image);
            }

            StackPanel texts = new StackPanel();
            texts.Margin = new Thickness(10);
            TextBlock messageText = new TextBlock();
            messageText.Text = message;
            messageText.TextWrapping = TextWrapping.Wrap;
            texts.Children.Add(messageText);
            // Empty until SetDialogContent fills it.
            texts.Children.Add(content);
            body.Children.Add(texts);
            Content = body;
        }

        public MessageBoxResult Result { get; private set; }

        /// <summary>Data handed back with ButtonClickEvent when the dialog is shown without waiting.</summary>
        public object ModelessData { get; set; }

        public event EventHandler<ButtonClickEventArgs> ButtonClickEvent;

        /// <summary>Puts an element (a form, details) under the message.</summary>
        public void SetDialogContent(UIElement element)
        {
            content.Content = element;
        }

        private void OnButton(MessageBoxResult result)
        {
            // Result is set before the event is raised, so handlers that read the dialog's Result
            // see this choice.
            Result = result;
            EventHandler<ButtonClickEventArgs> handler = ButtonClickEvent;
            if (handler != null)
            {
                handler(this, new ButtonClickEventArgs(result, ModelessData));
            }
            // The window closes only after every handler has returned.
            Close();
        }

        internal static string Label(MessageBoxResult result)
        {
            // Any result other than Cancel, Yes or No, such as OK or None, gets the OK word.
            switch (result)
            {
                case MessageBoxResult.Cancel:
                    return UiUtilsCommonResources.Cancel;
                case MessageBoxResult.Yes:
                    return UiUtilsCommonResources.Yes;
                case MessageBoxResult.No:
                    return UiUtilsCommonResources.No;
                default:
                    return UiUtilsCommonResources.OK;
            }
        }
    }
}
