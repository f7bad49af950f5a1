/*
 * Shows an operation's progress in a small fixed-size window and hands out a monitor that the work
 * reports into from any thread. Open creates the monitor and queues the window setup on the
 * window's dispatcher. A blocking caller then calls WaitUntilDone, which shows the window modally
 * until the wait handle is signaled. A non-blocking run shows the window at once and ends through
 * Close. Until the work is over, the user cannot close the window; trying to close it only asks
 * for a cancel.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.operationrunner
{
    /// <summary>
    /// A small window with the task, the subtask, a progress bar and a Cancel button. A blocking
    /// run shows it modally until the work is done; a non-blocking run shows it beside the caller.
    /// Create it on the thread whose Dispatcher shows it.
    /// </summary>
    public class ProgressMonitorDialog : Window, IProgressViewer
    {
        private readonly TextBlock taskText = new TextBlock();
        private readonly TextBlock subtaskText = new TextBlock();
        private readonly ProgressBar progressBar = new ProgressBar();
        private readonly Button cancelButton = new Button();
        private ViewerProgressMonitor monitor;
        /// <summary>
        /// Set by CloseWhenOver on the dispatcher thread. Until it is set, OnClosing refuses to
        /// close; once it is set, the Show that Open queued is skipped.
        /// </summary>
        private bool workOver;

        public ProgressMonitorDialog(DependencyObject parent, string title)
        {
            Title = title;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(10);
            taskText.TextWrapping = TextWrapping.Wrap;
            subtaskText.TextWrapping = TextWrapping.Wrap;
            subtaskText.Margin = new Thickness(0, 5, 0, 5);
            progressBar.Height = 16;
            progressBar.Maximum = 1.0;
            cancelButton.Content = UiUtilsCommonResources.Cancel;
            cancelButton.MinWidth = 75;
            cancelButton.Margin = new Thickness(0, 10, 0, 0);
            cancelButton.HorizontalAlignment = HorizontalAlignment.Right;
            cancelButton.Click += (sender, e) => RequestCancel();
            panel.Children.Add(taskText);
            panel.Children.Add(subtaskText);
            panel.Children.Add(progressBar);
            panel.Children.Add(cancelButton);
            Content = panel;

            if (parent != null)
            {
                WPFUtil.ParentToWin32Window(parent, this);
            }
        }

        public IProgressMonitor Open(bool isBlocking, bool canCancel)
        {
            monitor = new ViewerProgressMonitor(Dispatcher, ShowProgress);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                cancelButton.Visibility = canCancel ? Visibility.Visible : Visibility.Collapsed;
                // This setup runs later on the dispatcher, so a non-blocking run that has already
                // ended by then is never shown.
                if (!isBlocking && !workOver)
                {
                    Show();
                }
            }));
            return monitor;
        }

        public void WaitUntilDone(WaitHandle workDone)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => WaitUntilDone(workDone)));
                return;
            }
            // The callback runs once on a pool thread, so it only queues CloseWhenOver back onto
            // the dispatcher. ShowDialog then blocks in a nested message loop until that close.
            ThreadPool.RegisterWaitForSingleObject(workDone,
                (state, timedOut) => Dispatcher.BeginInvoke(new Action(CloseWhenOver)), null, Timeout.Infinite, true);
            ShowDialog();
        }

        void IProgressViewer.Close()
        {
            Dispatcher.BeginInvoke(new Action(CloseWhenOver));
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // closing by the user cancels the work; the window goes once the work is over
            if (!workOver)
            {
                e.Cancel = true;
                // Without a visible Cancel button, the close is simply refused and the work keeps
                // running.
                if (cancelButton.Visibility == Visibility.Visible)
                {
                    RequestCancel();
                }
            }
            base.OnClosing(e);
        }

        private void CloseWhenOver()
        {
            workOver = true;
            // A window that was never shown is only marked as over, not closed.
            if (IsVisible)
            {
                Close();
            }
        }

        private void RequestCancel()
        {
            if (monitor != null)
            {
                monitor.Canceled = true;
            }
            cancelButton.IsEnabled = false;
        }

        private void ShowProgress(string task, string subtask, double fraction)
        {
            taskText.Text = task ?? string.Empty;
            subtaskText.Text = subtask ?? string.Empty;
            progressBar.Value = fraction;
        }
    }
}
