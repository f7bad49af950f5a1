/*
 * Builds a login form from a connection info object and writes the entries back to it when OK is
 * pressed. The constructor fills the fields from the info and puts the optional message first. It
 * hooks changes to the URI and user ID to Validate, which enables OK only for a non-blank user ID
 * and an absolute http or https URI. PerformAction copies the trimmed URI and user ID, the
 * password and both check boxes into the info, then the base dialog action runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;

namespace com.ibm.team.foundation.ui.login.internalimpl
{
    /// <summary>
    /// The login dialog: repository URI (entered only for a new connection), user ID, password,
    /// "save password" and "log in automatically", with the reason the last login failed.
    /// OK (enabled once URI and user ID are given) puts the entries into the connection info.
    /// </summary>
    public class LoginDialog : RTCDialog
    {
        /// <summary>
        /// The caller's connection info: it is read in the constructor and changed only in
        /// PerformAction.
        /// </summary>
        private readonly TeamRepositoryConnectionInfo info;
        private readonly TextBox uri = new TextBox();
        private readonly TextBox user = new TextBox();
        private readonly PasswordBox password = new PasswordBox();
        private readonly CheckBox savePassword = new CheckBox();
        private readonly CheckBox autoLogin = new CheckBox();
        private readonly DialogButtonPanel buttons = new DialogButtonPanel();

        public LoginDialog(DependencyObject parent, TeamRepositoryConnectionInfo info, string message)
        {
            this.info = info;
            Title = LoginResources.Title;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            WPFUtil.ParentToWin32Window(parent, this);

            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(10);
            if (!string.IsNullOrEmpty(message))
            {
                TextBlock error = new TextBlock();
                error.Text = message;
                error.TextWrapping = TextWrapping.Wrap;
                panel.Children.Add(error);
            }
            uri.Text = info.RepositoryURI ?? string.Empty;
            // A URI already known is locked, so one can be typed only for a new connection; a null
            // or empty URI leaves the box editable.
            uri.IsReadOnly = !string.IsNullOrEmpty(info.RepositoryURI);
            user.Text = info.UserName ?? string.Empty;
            password.Password = info.Password ?? string.Empty;
            savePassword.Content = LoginResources.SavePassword;
            savePassword.IsChecked = info.SavePassword;
            autoLogin.Content = LoginResources.AutoLogin;
            autoLogin.IsChecked = info.AutoLogin;
            AddField(panel, LoginResources.RepositoryURI, uri);
            AddField(panel, LoginResources.UserID, user);
            AddField(panel, LoginResources.Password, password);
            panel.Children.Add(savePassword);
            panel.Children.Add(autoLogin);
            uri.TextChanged += (sender, e) => Validate();
            user.TextChanged += (sender, e) => Validate();
            buttons.SetActionHandler(this);
            panel.Children.Add(buttons);
            Content = panel;
            // Runs once up front, so OK starts disabled when the prefilled values fail, for
            // example an empty user ID.
            Validate();
            // Focus goes to the first editable field: the user ID when the URI is locked,
            // otherwise the URI box.
            Loaded += (sender, e) => (uri.IsReadOnly ? (Control) user : uri).Focus();
        }

        public override void PerformAction()
        {
            info.RepositoryURI = uri.Text.Trim();
            info.UserName = user.Text.Trim();
            info.Password = password.Password;
            // IsChecked is a nullable bool, so comparing it with true turns a null state into
            // false.
            info.SavePassword = savePassword.IsChecked == true;
            info.AutoLogin = autoLogin.IsChecked == true;
            base.PerformAction();
        }

        private void Validate()
        {
            Uri entered;
            buttons.EnableActionButton = user.Text.Trim().Length > 0
                && Uri.TryCreate(uri.Text.Trim(), UriKind.Absolute, out entered)
                && (entered.Scheme == Uri.UriSchemeHttp || entered.Scheme == Uri.UriSchemeHttps);
        }

        private static void AddField(Panel panel, string label, Control field)
        {
            TextBlock text = new TextBlock();
            text.Text = label;
            text.Margin = new Thickness(0, 5, 0, 2);
            panel.Children.Add(text);
            panel.Children.Add(field);
        }
    }

    internal static class LoginResources
    {
        public const string Title = "Log In";
        public const string RepositoryURI = "Repository URI:";
        public const string UserID = "User ID:";
        public const string Password = "Password:";
        public const string SavePassword = "Save password";
        public const string AutoLogin = "Log in automatically";
    }
}
