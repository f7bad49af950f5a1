using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common.wrapper;
using com.ibm.team.repository.explorer.repositoryconnections.handlers;
using com.ibm.team.repository.explorer.repositoryconnections.resources;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.repository.explorer.repositoryconnections.contextmenus
{
    /// <summary>
    /// Manages the creation of the RepositoryWrapper and TeamRepository server menu items.
    /// </summary>
    public class RepositoryConnectionContextMenu : MenuContribution
    {
        /// <summary>
        /// Calculates which items need to be shown based on the current selection and then shows them.
        /// </summary>
        /// <param name="e">The arguments.</param>
        /// <param name="selectedTreeView">The registered tree.</param>
         internal static void ExportContributorWrapper(ContextMenuEventArgs e, CustomTreeView selectedTreeView)
        {
            // set the handled flag for this event, so we won't get called again.
            e.Handled = true;

            // Only TreeItems whose Handle is an ITeamRepository are kept. The wrapper keeps just
            // the URI, so the repository is looked up again by URI later.
            List<object> selectedObjects = selectedTreeView.GetSelectedItems();
            List<RepositoryWrapper> wrappers = new List<RepositoryWrapper>(selectedObjects.Count);

            foreach (object selectedObject in selectedObjects)
            {
                if (selectedObject is TreeItem)
                {
                    TreeItem item = selectedObject as TreeItem;
                    ITeamRepository repo = item.Handle as ITeamRepository;
                    if (repo != null)
                    {
                        wrappers.Add(new RepositoryWrapper(repo.ConnectionInfo.RepositoryURI));
                    }
                }
            }

            // The menu is only shown when repositories are selected and none of them is logged out.
            if (!ShowContextMenu(wrappers))
            {
                return;
            }

            // create a context menu 
            ContextMenu menu = new ContextMenu();

            // set the appropriate enabled states, a context menu is by default closed.
            menu.IsOpen = true;
            menu.IsEnabled = true;
            // The type argument makes the selection elements RepositoryWrapper, which
            // CreateMenuItems checks with AreAllOfType.
            ContextMenuHelper.ContributeItemsToContextMenu(Selection.Create<RepositoryWrapper>(selectedTreeView, wrappers), menu);
        }

        /// <summary>
        /// Get whether the Context Menu should be shown.
        /// </summary>
        /// <param name="wrappers">collection of wrappers.</param>
        private static bool ShowContextMenu(List<RepositoryWrapper> wrappers)
        {
            // Nothing selected, nothing to show.
            if (wrappers.Count == 0)
            {
                return false;
            }
            // Only an ErrorState of NOT_LOGGED_IN blocks the menu. A URI that DefaultInstance
            // cannot resolve (null) does not block it. For example, three repositories with one
            // NOT_LOGGED_IN show no menu at all.
            foreach (RepositoryWrapper repo in wrappers)
            {
                ITeamRepository tr = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repo.RepositoryURL);
                if (tr != null && tr.ErrorState == TeamRepositoryErrorState.NOT_LOGGED_IN)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Calculates which items need to be shown based on the current selection and then shows them.
        /// </summary>
        /// <param name="selection">Selection of the explorer.</param>
        /// <param name="result">Result list to which the context menus are added.</param>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.ParentView is CustomTreeView && selection.AreAllOfType(typeof(RepositoryWrapper)))
            {
                CreateRepositoryContextMenu(selection.ParentView as CustomTreeView, selection.SelectedElements as RepositoryWrapper[], result);
            }
        }

        /// <summary>
        /// Creates the context menu for a Repository.
        /// </summary>
        /// <param name="selectedTreeView">The current tree view.</param>
        /// <param name="wrappers">The wrappers selected.</param>
        /// <param name="result">The result collection of contributions to the repository context menu.</param>
        private static void CreateRepositoryContextMenu(CustomTreeView selectedTreeView, ICollection<RepositoryWrapper> wrappers, ICollection<ContributedMenuItem> result)
        {
            // These names only label the true/false values assigned to logon and logoff below.
            const bool DEFINITELY_SHOW = true;
            const bool DEFINITELY_DONT_SHOW = false;

            // Once any selected repository sets this, it stays set for the whole selection.
            bool grayedOut = false;
            if (wrappers.Count == 0)
            {
                return;
            }
            // True for two or more repositories; zero has already returned.
            bool multipleSelection = wrappers.Count == 1 ? false : true;

            int loggedInRepos = 0;
            int loggedOutRepos = 0;
            bool logon = false, logoff = false;

            // Each repository lands in at most one bucket. LOGGED_IN is tested first, so a
            // logged-in repository counts as logged in whatever its ErrorState. A URI that
            // resolves to null lands in no bucket.
            foreach (RepositoryWrapper repo in wrappers)
            {
                ITeamRepository tr = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repo.RepositoryURL);
                if (tr != null)
                {
                    // A logged in repository can be logged off
                    if (tr.State == TeamRepositoryState.LOGGED_IN)
                    {
                        ++loggedInRepos;
                    }
                    // a repo in alternate authentication or a renamed repo can neither be logged on nor off.
                    else if(tr.ErrorState == TeamRepositoryErrorState.ALTERNATE_AUTHENTICATION_CHALLENGE || tr.IsARenamedRepository())
                    {
                        grayedOut = true;
                    }
                    else
                    {
                        ++loggedOutRepos;
                    }
                }
            }
            // Examples: two logged in plus one logged out enables both items; three logged in
            // enables only Log Off.
            if (multipleSelection)
            {
                // can never logon as this can never be successful, user needs to resolve individually.
                if (!grayedOut)
                {
                    if (loggedOutRepos > 0)
                    {
                        logon = DEFINITELY_SHOW;
                    }
                    if (loggedInRepos > 0)
                    {
                        logoff = DEFINITELY_SHOW;
                    }
                }
            }
            else
            {
                // can never logon as this can never be successful, user needs to resolve individually.
                if (!grayedOut)
                {
                    // A single repository that resolved to null leaves both counters at 0, so this
                    // falls to the else branch and enables Log Off.
                    if (loggedOutRepos == 1)
                    {
                        logon = DEFINITELY_SHOW;
                        logoff = DEFINITELY_DONT_SHOW;
                    }
                    else
                    {
                        logoff = DEFINITELY_SHOW;
                        logon = DEFINITELY_DONT_SHOW;
                    }
                }
            }

            // A grayed-out selection of any size gets only the Delete item.
            if (!grayedOut)
            {
                // Logon menu
                ContributedMenuItem logOnMenu = new ContributedMenuItem();
                logOnMenu.Command = RepositoryConnectionsCommands.RepositoryLogOn;
                logOnMenu.CommandBindings.Add(RepositoryCommandHandlers.CreateRepositoryLogonCommandBinding());
                logOnMenu.Header = RepositoryConnectionsNamespaceResources.LOGON_MENU;
                logOnMenu.CommandParameter = selectedTreeView;
                // Log On and Log Off are always added together and are only enabled or disabled,
                // so both stay visible.
                logOnMenu.IsEnabled = logon;
                logOnMenu.MenuGroup = MenuGroup.REPOSITORY;
                logOnMenu.Relevance = 100;
                result.Add(logOnMenu);

                // Logoff menu
                ContributedMenuItem logOffMenu = new ContributedMenuItem();
                logOffMenu.Command = RepositoryConnectionsCommands.RepositoryLogOff;
                logOffMenu.CommandBindings.Add(RepositoryCommandHandlers.CreateRepositoryLogOffCommandBinding());
                logOffMenu.Header = RepositoryConnectionsNamespaceResources.LOGOFF_MENU;
                logOffMenu.CommandParameter = selectedTreeView;
                logOffMenu.IsEnabled = logoff;
                logOffMenu.MenuGroup = MenuGroup.REPOSITORY;
                // Log On, Log Off and Connect share MenuGroup.REPOSITORY and differ only by
                // Relevance: 100, 99 and 98.
                logOffMenu.Relevance = 99;
                result.Add(logOffMenu);

                // Properties and Connect to Project Areas are offered only for exactly one
                // repository.
                if (!multipleSelection)
                {
                    // Repository properties menu item
                    ContributedMenuItem repositoryPropertiesMenu = new ContributedMenuItem();
                    repositoryPropertiesMenu.Command = RepositoryConnectionsCommands.RepositoryProperties;
                    repositoryPropertiesMenu.CommandBindings.Add(RepositoryCommandHandlers.CreateRepositoryPropertiesCommandBinding());
                    repositoryPropertiesMenu.Header = RepositoryConnectionsNamespaceResources.PROPERTIES_MENU;
                    repositoryPropertiesMenu.CommandParameter = selectedTreeView;
                    repositoryPropertiesMenu.MenuGroup = MenuGroup.PROPERTIES;
                    repositoryPropertiesMenu.Relevance = 100;
                    result.Add(repositoryPropertiesMenu);

                    // Connect To Project Areas menu item
                    ContributedMenuItem connectToProjectAreasMenu = new ContributedMenuItem();
                    connectToProjectAreasMenu.Command = RepositoryConnectionsCommands.ConnectToPAs;
                    connectToProjectAreasMenu.CommandBindings.Add(RepositoryCommandHandlers.CreateConnectToProjectAreasCommandBinding());
                    connectToProjectAreasMenu.Header = RepositoryConnectionsNamespaceResources.CONNECT_TO_PROJECT_AREAS_MENU;
                    connectToProjectAreasMenu.Icon = ProcessImageCollection.GetImage("connect_pa_co.gif");
                    connectToProjectAreasMenu.CommandParameter = selectedTreeView;
                    connectToProjectAreasMenu.MenuGroup = MenuGroup.REPOSITORY;
                    connectToProjectAreasMenu.Relevance =98;
                    result.Add(connectToProjectAreasMenu);
                }
            }

            // Delete repository menu item
            ContributedMenuItem deleteMenu = new ContributedMenuItem();
            // Delete is outside the grayedOut check, so every non-empty selection gets it,
            // including renamed repositories and those in alternate authentication.
            deleteMenu.Command = RepositoryConnectionsCommands.RepositoryDelete;
            deleteMenu.CommandBindings.Add(RepositoryCommandHandlers.CreateRepositoryDeleteCommandBinding());
            deleteMenu.Header = RepositoryConnectionsNamespaceResources.DELETE_MENU;
            deleteMenu.CommandParameter = selectedTreeView;
            deleteMenu.Icon = ProcessImageCollection.GetImage("delete_edit.gif");
            deleteMenu.MenuGroup = MenuGroup.LOCAL;
            deleteMenu.Relevance = 100;
            result.Add(deleteMenu);
        }
    }
}
