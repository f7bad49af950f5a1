using System;
using System.Drawing;
using System.Threading;
using System.Windows;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Modal questions and messages. They may be asked from any thread: a thread that cannot show
    /// WPF windows (not STA) asks on a thread of its own and waits for the answer.
    /// </summary>
    public static class MessageDialog
    {
        public static MessageBoxResult YesNo(string title, string message, MessageBoxResult defaultResult)
        {
            return YesNo(null, title, message, defaultResult, MessageBoxResult.No);
        }

        /// <param name="closeResult">the answer when the user closes the dialog without a button</param>
        public static MessageBoxResult YesNo(DependencyObject parent, string title, string message,
            MessageBoxResult defaultResult, MessageBoxResult closeResult)
        {
            return Ask(parent, title, message, SystemIcons.Question, BasicMessageDialog.Yes_No, defaultResult, closeResult);
        }

        public static MessageBoxResult OkCancel(string title, string message, MessageBoxResult defaultResult)
        {
            return OkCancel(null, title, message, defaultResult);
        }

        public static MessageBoxResult OkCancel(DependencyObject parent, string title, string message, MessageBoxResult defaultResult)
        {
            return Ask(parent, title, message, SystemIcons.Question, BasicMessageDialog.OK_Cancel, defaultResult, MessageBoxResult.Cancel);
        }

        public static void SimpleErrorMessage(DependencyObject parent, string title, string message)
        {
            Ask(parent, title, message, SystemIcons.Error, BasicMessageDialog.OK, MessageBoxResult.OK, MessageBoxResult.OK);
        }

        private static MessageBoxResult Ask(DependencyObject parent, string title, string message, Icon icon,
            MessageBoxResult[] buttons, MessageBoxResult defaultResult, MessageBoxResult closeResult)
        {
            MessageBoxResult answer = closeResult;
            RunOnUIThread(() =>
            {
                bool pressed = false;
                BasicMessageDialog dialog = new BasicMessageDialog(parent, title, message, icon, buttons, defaultResult);
                dialog.ButtonClickEvent += (sender, e) => pressed = true;
                WPFUtil.ShowModalDialog(dialog);
                answer = pressed ? dialog.Result : closeResult;
            });
            return answer;
        }

        /// <summary>Runs the action on this thread when it is STA, else on a new STA thread, and waits.</summary>
        internal static void RunOnUIThread(Action action)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                action();
                return;
            }
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw new InvalidOperationException(failure.Message, failure);
            }
        }
    }
}
