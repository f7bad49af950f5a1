/*
 * Opens a modal dialog for connecting project areas of a repository connection, and first offers
 * to create a connection when none exists. The dialog's repository combo box drives the rest. Each
 * selection clears the project area list, logs the connection in if needed, and then lists only
 * the project areas that are not yet connected. The OK button follows the list's selection, and
 * PerformAction connects the selected areas before the base action runs.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.wizards
{
    public static class ProcessWizardLauncher
    {
        /// <summary>Lets the user pick a repository connection (or create one when there is none) and connect its project areas.</summary>
        public static void ConnectToProjectAreas(DependencyObject parent)
        {
            ConnectToProjectAreas(parent, null);
        }

        /// <summary>Lets the user connect project areas of the repository (null: the user picks it).</summary>
        public static void ConnectToProjectAreas(DependencyObject parent, ITeamRepository repository)
        {
            // Creating a connection is offered only when there are no connections at all. If the
            // user then creates none, the method returns without showing the dialog.
            if (TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories().Length == 0
                && RepositoryConnectionUtils.CreateNewRepositoryConnection(parent) == null)
            {
                return;
            }
            WPFUtil.ShowModalDialog(new ConnectToProjectAreasDialog(parent, repository));
        }
    }

    /// <summary>
    /// A repository connection to choose (logged in when chosen) and its project areas not connected
    /// yet; OK connects the selected ones.
    /// </summary>
    internal class ConnectToProjectAreasDialog : RTCDialog
    {
        private readonly ComboBox repositories = new ComboBox();
        private readonly ListBox projectAreas = new ListBox();
        private readonly DialogButtonPanel buttons = new DialogButtonPanel();

        public ConnectToProjectAreasDialog(DependencyObject parent, ITeamRepository repository)
        {
            Title = ProcessUIResources.ConnectToProjectAreasTitle;
            Width = 450;
            Height = 400;
            WPFUtil.ParentToWin32Window(parent, this);
            DockPanel panel = new DockPanel();
            panel.Margin = new Thickness(10);
            AddDocked(panel, Label(ProcessUIResources.Repository));
            AddDocked(panel, repositories);
            AddDocked(panel, Label(ProcessUIResources.ProjectAreas));
            buttons.SetActionHandler(this);
            // OK starts disabled because no project area is selected yet. The selection handler
            // below enables it whenever at least one area is selected.
            buttons.EnableActionButton = false;
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            projectAreas.SelectionMode = SelectionMode.Multiple;
            projectAreas.DisplayMemberPath = "DisplayName";
            projectAreas.SelectionChanged += (sender, e) => buttons.EnableActionButton = projectAreas.SelectedItems.Count > 0;
            // The list is added after the bottom-docked buttons, so as the panel's last child it
            // fills the space left between the top labels and the buttons.
            panel.Children.Add(projectAreas);
            Content = panel;

            repositories.DisplayMemberPath = "ConnectionInfo.DisplayName";
            repositories.ItemsSource = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            repositories.SelectionChanged += (sender, e) => ShowProjectAreas(repositories.SelectedItem as ITeamRepository);
            // The selection handler is attached before this line, so the initial choice already
            // loads project areas. A null or unlisted repository leaves the index at -1, and the
            // first connection is chosen instead.
            repositories.SelectedItem = repository;
            if (repositories.SelectedIndex < 0)
            {
                repositories.SelectedIndex = 0;
            }
        }

        public override void PerformAction()
        {
            List<ProjectAreaWorkingCopy> selected = new List<ProjectAreaWorkingCopy>();
            foreach (object item in projectAreas.SelectedItems)
            {
                // The items come from the list returned by GetAllProjectAreas, so each one is a
                // ProjectAreaWorkingCopy.
                selected.Add((ProjectAreaWorkingCopy) item);
            }
            ProcessClient.DefaultInstance.ConnectProjectAreas(selected);
            base.PerformAction();
        }

        private void ShowProjectAreas(ITeamRepository repository)
        {
            // The list is cleared first so that a null repository, a failed login or an error
            // leaves it empty instead of showing the previous connection's areas.
            projectAreas.ItemsSource = null;
            if (repository == null)
            {
                return;
            }
            if (!CommonLoginUtils.IsRepoLoggedIn(repository))
            {
                RepositoryConnectionUtils.Login(this, repository);
            }
            // The state is checked again because the login can be cancelled or can fail, and in
            // that case the list stays empty.
            if (!CommonLoginUtils.IsRepoLoggedIn(repository))
            {
                return;
            }
            try
            {
                // Connected areas are filtered out, so the dialog offers only the areas still left
                // to connect.
                projectAreas.ItemsSource = ProcessClient.DefaultInstance.GetAllProjectAreas(repository, null)
                    .FindAll(area => !ProcessClient.DefaultInstance.IsProjectAreaConnected(area));
            }
            catch (TeamRepositoryException e)
            {
                ExceptionHandler.DisplayException(this, Title, e.Message, e);
            }
        }

        private static TextBlock Label(string text)
        {
            TextBlock label = new TextBlock();
            label.Text = text;
            label.Margin = new Thickness(0, 5, 0, 2);
            return label;
        }

        private static void AddDocked(DockPanel panel, UIElement element)
        {
            DockPanel.SetDock(element, Dock.Top);
            panel.Children.Add(element);
        }
    }
}
