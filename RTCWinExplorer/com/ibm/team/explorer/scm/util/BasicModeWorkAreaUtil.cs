/*
 * Provides shared WPF styling helpers and a way to launch the create-work-area wizard on its own
 * UI thread. CreateNewSandboxWithWizard starts an STA background thread running
 * ThreadStarterDelegate, which builds a minimized borderless window, signals through the
 * ThreadData's event and then runs that thread's dispatcher loop. The caller waits for the signal,
 * queues the wizard onto the window's dispatcher and returns without waiting for the wizard to
 * finish.
 */
namespace com.ibm.team.explorer.scm.util
{
    using System;
    using System.Threading;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    using com.ibm.team.RTC.NET.diagnostic;

    using com.ibm.team.explorer.scm.wizards.createworkarea;

    using com.ibm.team.foundation.ui.wizards;

    /// <summary>
    /// Utility methods for the SCM Aspect Explorer
    /// </summary>
    public static class BasicModeWorkAreaUtil
    {
        public static GradientBrush GetStandardBackground()
        {
            // Vertical brush running from top (0,0) to bottom (0,1): LightSteelBlue at the top
            // fades to WhiteSmoke by the midpoint, and the lower half stays WhiteSmoke.
            GradientBrush gradient = new LinearGradientBrush(Colors.LightSteelBlue, Colors.WhiteSmoke, new Point(0, 0), new Point(0, 1));
            gradient.GradientStops.Add(new GradientStop(Colors.LightSteelBlue, 0));
            gradient.GradientStops.Add(new GradientStop(Colors.WhiteSmoke, 0.5));
            gradient.GradientStops.Add(new GradientStop(Colors.WhiteSmoke, 1));
            return gradient;
        }

        public static FlowDocument GetStandardFlowDocument()
        {
            FlowDocument flowDocument = new FlowDocument();
            flowDocument.FontFamily = new FontFamily("Verdana");
            flowDocument.FontSize = 11;

            return flowDocument;
        }
        
        /// <summary>
        /// Creates a new work area with the create wizard.
        /// </summary>
        public static void CreateNewSandboxWithWizard(String sandboxPath)
        {
            // The event starts unsignalled, so WaitOne below blocks until the new thread has
            // created its window.
            AutoResetEvent syncEvent = new AutoResetEvent(false);
            ThreadData td = new ThreadData();
            td._Sync = syncEvent;

            Thread t = new Thread(new ParameterizedThreadStart(ThreadStarterDelegate));
            // WPF windows need an STA thread, and marking it as a background thread lets the
            // process exit without waiting for it.
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start(td);
            /*****     wait for window to be created     *****/
            syncEvent.WaitOne();
            Window waitWindow = td._Window;
            // A null window means the thread signalled without creating one; in that case the
            // error is logged and the wizard is skipped.
            if (waitWindow == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error creating window. Unable to show create work area wizard");
                return;
            }
            try
            {
                // The work is queued asynchronously, so this method returns before the wizard is
                // shown or closed.
                waitWindow.Dispatcher.BeginInvoke(new ThreadStart(delegate()
                    {
                       waitWindow.Show();
                       BasicModeAcceptTeamInviteWizardController controller = null;
                       // A null or empty path uses the controller constructor that takes only the
                       // window; otherwise the path is passed to it as well.
                       if (String.IsNullOrEmpty(sandboxPath))
                       {
                           controller = new BasicModeAcceptTeamInviteWizardController(waitWindow);
                       }
                       else
                       {
                           controller = new BasicModeAcceptTeamInviteWizardController(waitWindow, sandboxPath);
                       }
                       try
                       {
                           controller.Show();
                       }
                       finally
                       {
                           /*****     close and shut down the window     *****/
                           waitWindow.Close();
                           // Shutting down the dispatcher ends Dispatcher.Run in
                           // ThreadStarterDelegate, which lets the wizard thread finish.
                           waitWindow.Dispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Normal);
                       }
                    }));
            }
            finally
            {
                // The event is needed only for the creation handshake, so it is closed once the
                // wizard work is queued.
                syncEvent.Close();
            }
        }

        /// <summary>
        /// Creates a resizable_to_content window in the background that serves as our waiting indicator
        /// </summary>
        /// <param name="obj">
        /// Used to return the window created so we can call Close and shut it down.
        /// </param>
        public static void ThreadStarterDelegate(Object obj)
        {
            ThreadData td = obj as ThreadData;
            AutoResetEvent syncEvent = td._Sync;
            // Minimized and borderless, so this window shows only as a taskbar entry; it is later
            // passed to the wizard controller.
            td._Window = new Window()
            {
                ShowInTaskbar = true,
                Title = "Rational Team Concert",
                WindowStyle = WindowStyle.None,
                WindowState = WindowState.Minimized,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                SizeToContent = SizeToContent.WidthAndHeight
            };
            lock (syncEvent)
            {
                // Signals the waiting caller that _Window is set; this has to happen before
                // Dispatcher.Run, which blocks until shutdown.
                syncEvent.Set();
            }
            System.Windows.Threading.Dispatcher.Run();
        }
    }
    /// <summary>
    /// Used to encapsulate data for a thread. Used to have syncronization.
    /// </summary>
    class ThreadData
    {
        /// <summary>
        /// Handshake event that the worker sets once the window exists.
        /// </summary>
        public AutoResetEvent _Sync;
        /// <summary>
        /// Window created on the worker thread and read by the caller after the event fires.
        /// </summary>
        public Window _Window;
    }
}
