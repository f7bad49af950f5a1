namespace com.ibm.team.explorer.scm
{
    using System.Windows;
    using System.Windows.Controls;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.explorer.scm.resources;
    using com.ibm.team.explorer.scm.util;
    using com.ibm.team.scm.ui.events;
    using com.ibm.team.foundation.ui.wizards;
    using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
    using com.ibm.team.scm.common;

    /// <summary>
    /// Interaction logic for SourceControlPage.xaml
    /// </summary>
    public partial class SourceControlPage : UserControl, ISharedPageControl
    {
        #region secondlevelstuff
        /// <summary>
        /// This flag is set to true only when the UI is initialized and the data members are initialized.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// This page's parent control
        /// </summary>
        private ISharedPageControl parentControl;

        /// <summary>
        /// The second level link string of this page.
        /// </summary>
        private string secondLevelLink;

        /// <summary>
        /// The third level link string of this page.
        /// </summary>
        private string thirdLevelLink;

        /// <summary>
        /// The fourth level link string of this page.
        /// </summary>
        private string fourthLevelLink;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SourceControlPage()
        {
            // InitializeComponent must run first because it creates the named link controls whose
            // tooltips are set below.
            InitializeComponent();
            LoadRepoWorkspace_Link.ToolTip = ScmWinExplorerResources.LoadRepoWorkspace_Tooltip;
            ShareFolder_Link.ToolTip = ScmWinExplorerResources.ShareFolder_Tooltip;
            CreateRepoWS_Link.ToolTip = ScmWinExplorerResources.Create_Repo_WS_ToolTip;
        }

        /// <summary>
        /// Initialize the data of the links of this page.
        /// </summary>
        private void SetLinkData()
        {
            // The third and fourth levels are cleared so the parent shows only this page's
            // second-level link. With no parent assigned yet, the values are stored here but not
            // forwarded.
            SecondLevelLink = ScmWinExplorerResources.Work_With_Source_Control_Link;
            ThirdLevelLink = string.Empty;
            FourthLevelLink = string.Empty;
        }

        /// <summary>
        /// The parent control of this page.
        /// </summary>
        public ISharedPageControl ParentControl
        {
            get
            {
                return parentControl;
            }
            set
            {
                parentControl = value;
                // Assigning the parent is what marks the page as initialized, even if the value is
                // null. After that, every forwarding call dereferences ParentControl, so the
                // parent must be non-null when it is assigned.
                initialized = true;
            }
        }

        /// <summary>
        /// Make this page visible and set the content of the parent page's top panel and link list.
        /// </summary>
        public void MakeVisible()
        {
            Visibility = Visibility.Visible;
            SetTopPanel(ScmWinExplorerResources.Source_Control_Page_Title, ScmWinExplorerResources.Source_Control_Page_Summary);
            // LinksHandler must be assigned before MakeVisible is called, or this line throws. It
            // is set before SetLinkData so the links are pushed while this page is current.
            LinksHandler.CurrentPage = this;
            SetLinkData();
        }

        /// <summary>
        /// Propagates the navigation operation to its parent page.
        /// </summary>
        /// <param name="panelTitle"></param>
        /// <param name="panelSummary"></param>
        public void SetTopPanel(string panelTitle, string panelSummary)
        {
            // Until a parent has been assigned, the title and summary are dropped rather than
            // forwarded.
            if (initialized)
            {
                ParentControl.SetTopPanel(panelTitle, panelSummary);
            }
        }

        /// <summary>
        /// Responds to links picked by the user. Of course, when the user picks a link, the parent page must be informed
        /// </summary>
        public BrowseLinksHandler LinksHandler { get; set; }

        /// <summary>
        /// Handles the first level link being picked.
        /// </summary>
        public void OnClickFirstLevelLink()
        {
            // The first-level link leads back to the parent page, so picking it makes the parent
            // visible. Without a parent it does nothing.
            if (initialized)
            {
                ParentControl.MakeVisible();
            }
        }

        /// <summary>
        /// Handles the second level link being picked.
        /// </summary>
        public void OnClickSecondLevelLink()
        {
        }

        /// <summary>
        /// Handles the third level link being picked.
        /// </summary>
        public void OnClickThirdLevelLink()
        {
        }

        /// <summary>
        /// Propagates to parent page.
        /// </summary>
        public void SetValidationError(string message)
        {
            // Validation messages are only shown by the parent, so before initialization they are
            // discarded.
            if (initialized)
            {
                ParentControl.SetValidationError(message);
            }
        }

        /// <summary>
        /// Propagates to parent page.
        /// </summary>
        public void ClearValidationError()
        {
            if (initialized)
            {
                ParentControl.ClearValidationError();
            }
        }

        /// <summary>
        /// This implements precautionary measures, conditionally invoked on exiting the settings page.
        /// Currently, this doesn't actually do anything, as the options editor is streamlined to generate
        /// only valid, safe values.
        /// </summary>
        public void Cleanup()
        {

        }

        /// <summary>
        /// Illegal first level link accessor.
        /// </summary>
        public string FirstLevelLink
        {
            get
            {
                // This page has no first-level link of its own, so any read or write throws
                // NotSupportedException.
                throw new System.NotSupportedException();
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Gets and sets this page's second level link.
        /// </summary>
        public string SecondLevelLink
        {
            get
            {
                return secondLevelLink;
            }
            set
            {
                // The value is always stored locally but only forwarded while a parent is set. A
                // value set before the parent is assigned is not sent when the parent arrives
                // later.
                secondLevelLink = value;
                if (initialized)
                {
                    ParentControl.SecondLevelLink = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets this page's third level link.
        /// </summary>
        public string ThirdLevelLink
        {
            get
            {
                return thirdLevelLink;
            }
            set
            {
                // Same rule as the second level: the value is stored locally, forwarded only once
                // initialized, and never replayed.
                thirdLevelLink = value;
                if (initialized)
                {
                    ParentControl.ThirdLevelLink = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets this page's fourth level link.
        /// </summary>
        public string FourthLevelLink
        {
            get
            {
                return fourthLevelLink;
            }
            set
            {
                fourthLevelLink = value;
                if (initialized)
                {
                    ParentControl.FourthLevelLink = value;
                }
            }
        }

        /// <summary>
        /// Handles load from repository workspace
        /// </summary>
        /// <param name="sender">the sender control</param>
        /// <param name="e">data associated with event</param>
        private void OnLoadRepositoryWorkspace(object sender, RoutedEventArgs e)
        {
            LoadRepositoryWorkspaceHelper.DefaultInstance.LoadRepositoryWorkspace(this);
        }

        /// <summary>
        /// Handles share a folder to become a component.
        /// </summary>
        /// <param name="sender">the sender control</param>
        /// <param name="e">data associated with event</param>
        private void OnShareFolder(object sender, RoutedEventArgs e)
        {
            ScmUILibraryEventsMediator.DefaultInstance.OnShareAFolderToJazzEvent(this);
        }

        /// <summary>
        /// Handles create new repository workspace
        /// </summary>
        /// <param name="sender">the sender control</param>
        /// <param name="e">data associated with event</param>
        private void OnCreateRepositoryWorkspace(object sender, RoutedEventArgs e)
        {
            NewRepositoryWorkspaceWizardController controller = new NewRepositoryWorkspaceWizardController(this);
            // The component visibility is set before Show so the wizard opens with public scope
            // already chosen.
            controller.SetComponentsVisibilityAtCreate(VisibilityData.PUBLIC_SCOPE);
            controller.Show();
        }
    }
}
