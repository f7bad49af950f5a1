using com.ibm.team.explorer.scm.util;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui.wizards;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.filesystem.common;

namespace com.ibm.team.explorer.scm.usercontrols
{
    public partial class NewSandboxWizard : RTCDialog
    {
        /// <summary>
        /// None is the starting value and means no option has been picked yet.
        /// </summary>
        private enum Choice
        {
            CreateNewWorkspace,
            LoadExistingWorkspace,
            CreateEmptySandbox,
            None
        }

        private DependencyObject _parent;
        private Choice _userChoice = Choice.None;
        /// <summary>
        /// May be null or empty, meaning no sandbox location was given.
        /// </summary>
        private string _sandboxPath;

        public NewSandboxWizard(DependencyObject parent)
            : this(parent, null)
        {

        }

        public NewSandboxWizard(DependencyObject parent, string sandboxPath)
        {
            _parent = parent;
            _sandboxPath = sandboxPath;
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            // Hands this dialog to the button panel as its action handler; GridRadioClick later
            // enables the panel's action button.
            ButtonPanel.SetActionHandler(this);
        }

        void CreateNewWorkspaceClick(object o, RoutedEventArgs e)
        {
            _userChoice = Choice.CreateNewWorkspace;
        }

        void LoadExistingWorkspaceClick(object sender, RoutedEventArgs e)
        {
            _userChoice = Choice.LoadExistingWorkspace;
        }

        void CreateEmptySandboxClick(object sender, RoutedEventArgs e)
        {
            _userChoice = Choice.CreateEmptySandbox;
        }

        /// <summary>
        /// Turns the recorded choice into a delegate and queues it with BeginInvoke instead of
        /// running it here. Close therefore runs first, and the follow-up wizard or helper starts
        /// only when the dispatcher reaches the queued delegate. When nothing was chosen, the
        /// dialog just closes.
        /// </summary>
        public override void PerformAction()
        {
            System.Delegate taskDelegate = null;
            switch (_userChoice)
            {
                case Choice.CreateNewWorkspace:
                    taskDelegate = new ThreadStart(() =>
                    {
                        NewRepositoryWorkspaceWizardController wizard =
                            new NewRepositoryWorkspaceWizardController(_parent,
                            string.IsNullOrEmpty(_sandboxPath) ? null : new SandboxWorkingCopy(_sandboxPath));
                        wizard.SetComponentsVisibilityAtCreate(VisibilityData.PUBLIC_SCOPE);
                        wizard.Show();
                    });
                    break;
                case Choice.LoadExistingWorkspace:
                    taskDelegate = new ThreadStart(() =>
                    {
                        LoadRepositoryWorkspaceHelper.DefaultInstance.LoadRepositoryWorkspace(this._parent, this._sandboxPath);
                    });
                    break;
                case Choice.CreateEmptySandbox:
                    taskDelegate = new ThreadStart(() =>
                    {
                        NewSandboxUtil util = new NewSandboxUtil(_parent, _sandboxPath);
                        util.SetASandbox();
                    });
                    break;
            }
            
            if (taskDelegate != null)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, taskDelegate);
            }
            Close();
        }

        public override void CancelAction()
        {
            this.Close();
        }

        /// <summary>
        /// Any radio click enables the action button; the choice itself is recorded by the specific
        /// click handlers above.
        /// </summary>
        void GridRadioClick(object sender, RoutedEventArgs e)
        {
            ButtonPanel.EnableActionButton = true;
        }
    }
}
