/*
 * Keeps one control's content in step with the sandbox cache. The constructor wires cache
 * refreshes and log in and log out to a queued redraw. Each redraw builds a new
 * PendingChangesModel and chooses between the tree and the initial page. Before the initial page
 * is shown, it is told which repository to log in to or which sandbox has nothing pending. Context
 * menus are rebuilt from the registered contributions each time they open, using the handles of
 * the selected tree items.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The Pending Changes view of a desk band: the host's initial page until a sandbox is set, then the
    /// pending changes of the current sandbox (PendingChangesModel), their items with the context menus
    /// registered for them. It follows each refresh of the sandbox cache and each log in and log out. F1 opens
    /// the host's help.
    /// </summary>
    public class PendingChangesBandControl : UserControl
    {
        private readonly AbstractPendingChangesInitialPage initialPage;
        private readonly CustomTreeView tree = new CustomTreeView();
        private IPendingChangesHelpProvider helpProvider;

        public PendingChangesBandControl(AbstractPendingChangesInitialPage initialPage)
        {
            this.initialPage = initialPage;
            // The template reads each item's children from SubItems and its text from Name, so the
            // model's TreeItems must offer both properties.
            HierarchicalDataTemplate template = new HierarchicalDataTemplate { ItemsSource = new Binding("SubItems") };
            template.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
            template.VisualTree.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            tree.ItemTemplate = template;
            tree.ContextMenu = new ContextMenu();
            tree.ContextMenuOpening += OnContextMenuOpening;
            // Help is bound before any provider exists, so F1 does nothing until SetHelpProvider
            // has been called.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, (sender, e) => helpProvider?.NavigateToHelp()));

            // A cache refresh, a log in or a log out can each change which branch Show takes, so
            // each one queues a redraw.
            SandboxInformatonCache.DefaultInstance.SandboxCacheUpdated += (sender, e) => ShowLater();
            ITeamRepositoryEventMediator mediator = TeamPlatform.GetTeamRepositoryEventMediator();
            mediator.RepositoryLoggedIn += (sender, e) => ShowLater();
            mediator.RepositoryLoggedOut += (sender, e) => ShowLater();
            Show();
        }

        public void SetHelpProvider(IPendingChangesHelpProvider provider)
        {
            helpProvider = provider;
        }

        private void ShowLater()
        {
            // Show is queued on the control's dispatcher instead of being called directly, so
            // Content is only changed on the UI thread, whichever thread raised the event.
            Dispatcher.BeginInvoke(new Action(Show));
        }

        private void Show()
        {
            PendingChangesModel model = PendingChangesModel.FromCache();
            // The order of branches matters. A repository waiting for log in wins even when
            // components were found. With no sandbox, every branch is skipped and the initial page
            // is shown unchanged.
            if (model.Sandbox != null && model.RepositoryToLogOnTo != null)
            {
                initialPage.SetRepository(model.RepositoryToLogOnTo);
            }
            else if (model.Sandbox != null && model.Components.Count == 0)
            {
                initialPage.SetSandbox(model.Sandbox);
            }
            else if (model.Sandbox != null)
            {
                // The tree replaces the initial page only here, and the return skips the
                // assignment at the end.
                tree.ItemsSource = model.Components;
                Content = tree;
                return;
            }
            Content = initialPage;
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The menu is cleared first so items from the previous opening do not pile up.
            tree.ContextMenu.Items.Clear();
            Selection selection = Selection.Create(tree, tree.GetSelectedItems().OfType<TreeItem>().Select(item => item.Handle));
            ContextMenuHelper.ContributeItemsToContextMenu(selection, tree.ContextMenu);
            // The event is marked handled when no contribution added an item, so an empty menu
            // never opens.
            e.Handled = tree.ContextMenu.Items.Count == 0;
        }
    }
}
