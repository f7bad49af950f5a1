/*
 * Provides the start page of the pending changes band, which shows only some of its five
 * hyperlinks at a time. At first the page offers loading a workspace, setting the current sandbox
 * and sharing a folder. A call to SetRepository replaces these with a single log-on link built at
 * run time. A call to SetSandbox replaces them with a single browse link. Each setter stores its
 * argument in a field that the matching click handler reads later, and each calls CollapseAll
 * first so that exactly one link stays visible.
 */
namespace com.ibm.team.explorer.extensions.deskband
{
    using System.Windows;
    using com.ibm.team.explorer.extensions.deskband.resources;
    using com.ibm.team.explorer.scm.util;
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.filesystem.ui.util;
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.process.ui.authentication;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using com.ibm.team.foundation.ui;


    public partial class PendingChangesBandInitialPage:AbstractPendingChangesInitialPage
    {
        /// <summary>
        /// Set by SetLoginToRepositoryLink and read by LogInToRepository_Click; it stays null until
        /// SetRepository has been called.
        /// </summary>
        string repositoryToLogOnTo;
        /// <summary>
        /// Set by SetBrowseSandboxLink and opened by BrowseSandbox_Click.
        /// </summary>
        string sandboxToBrowse;

        public PendingChangesBandInitialPage()
        {
            this.InitializeComponent();
            // Hides all five links, so the browse and log-on links stay hidden until a setter
            // shows them, and only the three re-enabled links appear at start.
            this.CollapseAll();
            this.LoadWorkspaceClick_Link.Visibility = Visibility.Visible;
            this.SetCurrentSandbox_Link.Visibility = Visibility.Visible;
            this.ShareFolderClick_Link.Visibility = Visibility.Visible;
        }

        private void ShareFolderClick(object sender, RoutedEventArgs e)
        {
            ShareToJazzHelper.DefaultInstance.ShareToJazz(this);
        }

        private void LoadWorkspaceClick(object sender, RoutedEventArgs e)
        {
            LoadRepositoryWorkspaceHelper.DefaultInstance.LoadRepositoryWorkspace(this);
        }

        private void SetCurrentSandboxClick(object sender, RoutedEventArgs e)
        {
            NewSandboxUtil util = new NewSandboxUtil(this);
            util.SetASandbox();
        }

        void SetBrowseSandboxLink(string sandbox)
        {
            this.sandboxToBrowse = sandbox;
            this.CollapseAll();
            this.BrowseSandbox_Link.Visibility = System.Windows.Visibility.Visible;
        }

        void SetLoginToRepositoryLink(string repository)
        {
            this.repositoryToLogOnTo = repository;
            this.CollapseAll();

            // Formats the resource text with the repository, for example producing the log-on text
            // for that URI, and adds a trailing newline.
            string logon = string.Format(PendingChangesExtensionResources.LogOnTo, repository);
            logon += "\n";
            Run run = new Run(logon);
            HyperlinkWin7 logInLink = new HyperlinkWin7(run);
            logInLink.Name = "LoginLink";
            logInLink.FontSize = 14d;
            logInLink.Click += this.LogInToRepository_Click;
            // Clearing the inlines drops the link from any earlier call, so repeated SetRepository
            // calls show one link rather than several.
            LoginToRepository_Link.Inlines.Clear();
            LoginToRepository_Link.Inlines.Add(logInLink);

            this.LoginToRepository_Link.Visibility = System.Windows.Visibility.Visible;
        }

        private void LogInToRepository_Click(object sender, RoutedEventArgs e)
        {
            RepositoryConnectionUtils.ValidateRepositoryConnection(this, this.repositoryToLogOnTo);
        }

        private void BrowseSandbox_Click(object sender, RoutedEventArgs e)
        {
            // Opens whichever folder path was passed to the most recent SetSandbox call.
            Shell32.OpenFolder(this.sandboxToBrowse);
        }

        void CollapseAll()
        {
            this.BrowseSandbox_Link.Visibility = Visibility.Collapsed;
            this.LoadWorkspaceClick_Link.Visibility = Visibility.Collapsed;
            this.LoginToRepository_Link.Visibility = Visibility.Collapsed;
            this.SetCurrentSandbox_Link.Visibility = Visibility.Collapsed;
            this.ShareFolderClick_Link.Visibility = Visibility.Collapsed;
        }

        #region AbstractPendingChangesInitialPage members

        public override void SetRepository(string repositoryURI)
        {
            this.SetLoginToRepositoryLink(repositoryURI);
        }
 
        public override void SetSandbox(string sandbox)
        {
            this.SetBrowseSandboxLink(sandbox);
        }
        #endregion
    }
}
