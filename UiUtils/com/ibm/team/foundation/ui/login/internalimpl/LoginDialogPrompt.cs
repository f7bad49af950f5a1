using System;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.login;

namespace com.ibm.team.foundation.ui.login.internalimpl
{
    /// <summary>
    /// Asks for the credentials with the login dialog, on the thread of the dispatcher (the UI
    /// thread) whichever thread the login runs on.
    /// </summary>
    public class LoginDialogPrompt : ILoginPrompt
    {
        private readonly Dispatcher dispatcher;
        private readonly DependencyObject parent;

        /// <param name="parent">the element the dialog belongs to, or null</param>
        public LoginDialogPrompt(Dispatcher dispatcher, DependencyObject parent)
        {
            this.dispatcher = dispatcher ?? (parent != null ? parent.Dispatcher : Dispatcher.CurrentDispatcher);
            this.parent = parent;
        }

        public bool Prompt(TeamRepositoryConnectionInfo info, string message)
        {
            if (!dispatcher.CheckAccess())
            {
                return (bool) dispatcher.Invoke(new Func<bool>(() => Prompt(info, message)));
            }
            return WPFUtil.ShowModalDialog(new LoginDialog(parent, info, message)) == true;
        }
    }
}
