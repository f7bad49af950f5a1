/*
 * Reports failed operations. Every entry point goes to DisplayException, which traces the
 * exception and skips cancellations. It then writes the composed text to the trace as an error and
 * shows it in a modal error dialog, run through RunOnUIThread so that it opens on an STA thread.
 */
using System;
using System.Diagnostics;
using System.Windows;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Reports a failed operation to the user: traces the exception and shows the message with
    /// the exception's own message. A cancelled operation is no failure and shows nothing.
    /// </summary>
    public static class ExceptionHandler
    {
        public static void Handle(string title, string message, Exception e)
        {
            DisplayException(null, title, message, e);
        }

        public static void Handle(DependencyObject parent, string title, string message, Exception e)
        {
            DisplayException(parent, title, message, e);
        }

        public static void HandleException(string title, string message, Exception e)
        {
            DisplayException(null, title, message, e);
        }

        public static void DisplayException(DependencyObject parent, string title, string message, Exception e)
        {
            // A null exception still shows the message.
            if (e != null)
            {
                RTCTrace.Exception(e);
                // A cancellation is traced but shown to no one.
                if (e is OperationCanceledException)
                {
                    return;
                }
            }
            string text = ComposeMessage(message, e);
            RTCTrace.Msg(TraceLevel.Error, title + ": " + text);
            MessageDialog.RunOnUIThread(() =>
                WPFUtil.ShowModalDialog(new ErrorDialog(parent, title, new Status(Severity.ERROR, text))));
        }

        /// <returns>the message, then the innermost exception message when it says something more</returns>
        internal static string ComposeMessage(string message, Exception e)
        {
            if (e == null)
            {
                return message;
            }
            // Unwraps to the innermost exception. For the message "Deliver failed" and an
            // exception wrapping one whose message is "Connection refused", the result is both
            // texts separated by a blank line.
            Exception inner = e;
            while (inner.InnerException != null)
            {
                inner = inner.InnerException;
            }
            // With no message, only the innermost exception's message is returned.
            if (string.IsNullOrEmpty(message))
            {
                return inner.Message;
            }
            // The inner message is left out when it is empty or already part of the message, so it
            // never appears twice.
            if (string.IsNullOrEmpty(inner.Message) || message.Contains(inner.Message))
            {
                return message;
            }
            return message + Environment.NewLine + Environment.NewLine + inner.Message;
        }
    }
}
