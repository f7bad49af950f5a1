using System;
using System.Windows;
using System.Windows.Navigation;
using com.ibm.team.foundation.ui.help;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.wizards
{
    /// <summary>
    /// Runs a wizard: shows its first page in a modal navigation window, makes the following pages
    /// on demand and closes the window when a page returns. Subclasses make the pages and act on
    /// the result in OnReturn.
    /// </summary>
    public abstract class WizardController
    {
        private readonly DependencyObject parent;
        private NavigationWindow window;

        protected WizardController(DependencyObject parent)
        {
            this.parent = parent;
            HelpManager = new HelpManager();
            Result = WizardResult.CANCEL;
        }

        /// <summary>The data the pages share; the subclass sets it.</summary>
        public object WizardData { get; set; }

        public HelpManager HelpManager { get; private set; }

        public WizardResult Result { get; private set; }

        public event EventHandler<WizardReturnEventArgs> Return;

        protected abstract RTCPage CreateFirstPage();

        /// <returns>the page after current, or null when current is the last</returns>
        public abstract RTCPage CreateNextPage(RTCPage current);

        /// <summary>Shows the wizard modally; returns once a page ended it.</summary>
        public bool? Show()
        {
            RTCPage first = CreateFirstPage();
            window = new NavigationWindow();
            window.ShowsNavigationUI = false;
            window.Title = first.WindowTitle;
            window.Width = 640;
            window.Height = 480;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Closed += (sender, e) => window = null;
            WPFUtil.ParentToWin32Window(parent, window);
            window.Navigate(first);
            return WPFUtil.ShowModalDialog(window);
        }

        /// <summary>Ends the wizard with the page's result: closes the window and raises Return.</summary>
        public virtual void OnReturn(RTCPage page, WizardReturnEventArgs e)
        {
            Result = e.Result;
            if (window != null)
            {
                NavigationWindow shown = window;
                window = null;
                shown.DialogResult = e.Result == WizardResult.FINISH;
            }
            EventHandler<WizardReturnEventArgs> handler = Return;
            if (handler != null)
            {
                handler(page, e);
            }
        }
    }
}
