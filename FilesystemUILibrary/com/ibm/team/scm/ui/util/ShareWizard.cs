/*
 * The dialog lists the repository workspaces of the first logged-in repository and reloads the
 * component box from the repository each time the selected workspace changes. On the action button
 * it turns the choices into a ShareWizardOutput. If the component box's SelectedItem is a
 * Component, the share goes into that component by item ID. Otherwise the trimmed typed text names
 * a new component. WizardOutput stays null until an action passes the checks in PerformAction, so
 * null means no valid choice was made.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>What the share wizard starts from.</summary>
    public class ShareWizardInput
    {
        public string Sandbox;
        public IList<string> ShareRoots;
        public IList<string> SelectedShareRoots;
        /// <summary>Whether the user reviews the ignore patterns (the wizard shows them when set).</summary>
        public bool ReviewIgnores;
        public List<Pattern> DefaultIgnoreList;
        /// <summary>The read scope of a component the wizard creates (VisibilityData).</summary>
        public string SetComponentCreateVisibility;
        public bool ShareFolders;
    }

    /// <summary>The share wizard's choices: the folders, the repository workspace and the component (or the name of a new one).</summary>
    public class ShareWizardOutput
    {
        public IList<string> ShareRoots;
        public ITeamRepository Repository;
        public string WorkspaceItemId;
        /// <summary>The component to share into, or null for a new one named NewComponentName.</summary>
        public string ComponentItemId;
        public string NewComponentName;
        public SourceArtifactVisibility NewComponentVisibility;
        public List<Pattern> IgnorePatterns;
    }

    /// <summary>The share wizard: one of the user's repository workspaces, then a component of it or a new one.</summary>
    public class WizardDialogBox : RTCDialog
    {
        private readonly ShareWizardInput input;
        private readonly ComboBox workspaces = new ComboBox();
        /// <summary>
        /// The box is editable so the user can type the name of a new component instead of picking
        /// a listed one.
        /// </summary>
        private readonly ComboBox components = new ComboBox { IsEditable = true };
        private readonly ITeamRepository repository;

        public WizardDialogBox(DependencyObject parent, ShareWizardInput input)
        {
            this.input = input;
            Title = ScmUILibraryCommonMessages.ShareTitle;
            Width = 450;
            SizeToContent = SizeToContent.Height;
            WPFUtil.ParentToWin32Window(parent, this);
            // Only the first repository in the logged-in state is used. With none, the workspace
            // list stays empty and PerformAction can never pass, because it needs a selected
            // workspace.
            repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories().FirstOrDefault(r => r.State == TeamRepositoryState.STATE_LOGGED_IN);
            List<BasicWorkspaceDetails> items = null;
            if (repository != null)
            {
                // Items is assigned inside the operation and stays null if it fails, and a null
                // ItemsSource shows an empty list.
                OperationUtil.Run(Title, ScmUILibraryCommonMessages.PickWorkspaceError,
                    monitor => items = new WorkspaceStreamPickerDataContext(repository, true, false, true).GetItems(monitor));
            }
            workspaces.ItemsSource = items;
            // Every selection change triggers a fresh component query for the new workspace.
            workspaces.SelectionChanged += (sender, e) => ListComponents();
            DialogButtonPanel buttons = new DialogButtonPanel();
            buttons.SetActionHandler(this);
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            // The folders shown are SelectedShareRoots, the same list PerformAction puts into the
            // output, not ShareRoots.
            panel.Children.Add(new TextBlock { Text = string.Format(ScmUILibraryCommonMessages.ShareFolders, string.Join(", ", input.SelectedShareRoots)), TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new Label { Content = ScmUILibraryCommonMessages.ShareWorkspace });
            panel.Children.Add(workspaces);
            panel.Children.Add(new Label { Content = ScmUILibraryCommonMessages.ShareComponent });
            panel.Children.Add(components);
            if (input.ReviewIgnores)
            {
                // The patterns are shown as their globs joined by spaces, so patterns "*.obj" and
                // "bin" read "*.obj bin".
                panel.Children.Add(new TextBlock { Text = string.Join(" ", input.DefaultIgnoreList.Select(p => p.Glob)) });
            }
            panel.Children.Add(buttons);
            Content = panel;
        }

        public ShareWizardOutput WizardOutput { get; private set; }

        public override void PerformAction()
        {
            BasicWorkspaceDetails workspace = workspaces.SelectedItem as BasicWorkspaceDetails;
            // Returning early skips base.PerformAction and leaves WizardOutput as it was, so a
            // missing workspace or a blank component name confirms nothing.
            if (workspace == null || string.IsNullOrWhiteSpace(components.Text))
            {
                return;
            }
            Component existing = components.SelectedItem as Component;
            // Exactly one of ComponentItemId and NewComponentName is set. NewComponentVisibility
            // is built from SetComponentCreateVisibility even when an existing component is
            // chosen.
            WizardOutput = new ShareWizardOutput
            {
                ShareRoots = input.SelectedShareRoots, Repository = repository, WorkspaceItemId = workspace.ItemId,
                ComponentItemId = existing == null ? null : existing.ItemId, NewComponentName = existing == null ? components.Text.Trim() : null,
                NewComponentVisibility = new SourceArtifactVisibility(input.SetComponentCreateVisibility, null), IgnorePatterns = input.DefaultIgnoreList
            };
            base.PerformAction();
        }

        private void ListComponents()
        {
            BasicWorkspaceDetails workspace = workspaces.SelectedItem as BasicWorkspaceDetails;
            Component[] found = null;
            // The component list is replaced only when a workspace is selected and the query
            // succeeds. Otherwise the box keeps the components of the previous workspace.
            if (workspace != null && OperationUtil.Run(Title, ScmUILibraryCommonMessages.PickWorkspaceError,
                monitor => found = ScmClient.DefaultInstance.GetComponentsByWorkspace(repository, workspace.ItemId, monitor)))
            {
                components.ItemsSource = found;
                // Components are displayed by their Name property.
                components.DisplayMemberPath = "Name";
            }
        }
    }
}
