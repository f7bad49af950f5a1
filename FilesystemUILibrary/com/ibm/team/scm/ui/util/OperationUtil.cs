using System;
using System.Windows.Threading;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Runs the work of a utility in the background with the host's status viewer and waits for it;
    /// a failure is shown to the user, an outcome worth telling goes to the host's notifications.
    /// </summary>
    internal static class OperationUtil
    {
        /// <returns>whether the work ran to its end</returns>
        internal static bool Run(string title, string errorMessage, Action<IProgressMonitor> work)
        {
            bool done = false;
            OperationRunner<object, object> runner = new OperationRunner<object, object>(
                ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(Dispatcher.CurrentDispatcher, title)) { IsBlocking = true, CanCancel = true };
            runner.Run((input, monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, title, 100);
                try
                {
                    work(monitor);
                    return null;
                }
                finally
                {
                    monitor.Done();
                }
            }, null, (input, output, cancelled, e) =>
            {
                if (e != null && !cancelled)
                {
                    ShowError(title, errorMessage, e);
                }
                done = e == null && !cancelled;
            });
            return done;
        }

        internal static void Notify(string title, string message)
        {
            ClientEnvironment.CurrentINotificationProvider.SetNotification(new NotificationData { Title = title, Message = message });
        }

        private static void ShowError(string title, string message, Exception e)
        {
            ExceptionHandler.Handle(title, message, e);
        }
    }
}
