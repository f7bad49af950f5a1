/*
 * Builds the Explorer context menus of sandboxes, streams, repository workspaces and components,
 * and runs accept and deliver for them. Each menu passes its contributions to the base
 * constructor, which keeps them in order and asks each in turn to add items for the current
 * selection. Each contribution pairs a label and menu group with an action and a predicate on the
 * selected elements. The workspace and component menus both end in the shared Flow, which accepts
 * or delivers every component under a blocking, cancellable progress dialog and then refreshes the
 * sandbox's changes.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.explorer.scm.contextmenus
{
    /// <summary>A context menu of several commands: the items of each of its contributions.</summary>
    public abstract class WinExplorerContextMenu : MenuContribution
    {
        /// <summary>
        /// The contributions in the order given to the constructor.
        /// </summary>
        private readonly MenuContribution[] items;

        protected WinExplorerContextMenu(params MenuContribution[] items)
        {
            this.items = items;
        }

        /// <summary>
        /// Passes the same selection and result collection to each contribution in turn, so the
        /// result holds their items in contribution order.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            foreach (MenuContribution item in items)
            {
                item.CreateMenuItems(selection, result);
            }
        }

        /// <summary>Accepts (or delivers) all the incoming (outgoing) change sets of the components in the workspace of the current sandbox.</summary>
        protected static void Flow(string title, string workspaceItemId, IEnumerable<string> componentItemIds, bool accept)
        {
            // The dialog is titled with the menu text, and the work below runs under its monitor.
            OperationRunner<object, object> runner = new OperationRunner<object, object>(new com.ibm.team.foundation.ui.operationrunner.ProgressMonitorDialog(null, title))
                { IsBlocking = true, CanCancel = true };
            runner.Run((input, monitor) =>
            {
                // The sandbox of the current copy file area, kept as is when a workspace id is
                // given.
                string sandbox = SyncCache.Instance.GetCopyFileArea();
                foreach (string component in componentItemIds)
                {
                    // With a workspace id the lookup is skipped, so sandbox keeps the copy file
                    // area. With null, each component's workspace is looked up, and sandbox is
                    // replaced by the sandbox that lookup returns.
                    string workspace = workspaceItemId ?? FilesystemOperationContextManager.DefaultInstance.GetWorkspaceOfComponent(component, out sandbox, monitor);
                    if (accept)
                    {
                        FilesystemClient.DefaultInstance.Accept(sandbox, workspace, component, null, monitor);
                    }
                    else
                    {
                        FilesystemClient.DefaultInstance.Deliver(sandbox, workspace, component, null, monitor);
                    }
                }
                // Refreshes once, after all components have flowed, using the sandbox value left
                // after the loop.
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, monitor);
                return null;
            }, null, (input, output, cancelled, e) =>
            {
                // A cancel reports nothing; any other failure goes to the error dialog under the
                // menu title.
                if (e != null && !cancelled)
                {
                    com.ibm.team.foundation.ui.ExceptionHandler.Handle(title, e.Message, e);
                }
            });
        }
    }
}

namespace com.ibm.team.explorer.scm.contextmenus.sandbox
{
    using com.ibm.team.explorer.scm.resources;
    using com.ibm.team.filesystem.common;
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.repository.explorer.repositoryconnections.resources;

    /// <summary>The context menu of a sandbox: explore it, refresh its changes, stop using it.</summary>
    public class SandboxWinExplorerContextMenu : WinExplorerContextMenu
    {
        /// <summary>
        /// Each action uses the first selected sandbox and passes its DisplayName to the shell or
        /// sandbox utility; OnlyOne limits all three items to a single selection.
        /// </summary>
        public SandboxWinExplorerContextMenu()
            : base(new ActionMenuContribution<SandboxWorkingCopy>(ScmWinExplorerResources.EXPLORE, MenuGroup.NEW, (elements, view) => Shell32.ExploreFolder(elements[0].DisplayName), OnlyOne),
                new ActionMenuContribution<SandboxWorkingCopy>(RepositoryConnectionsNamespaceResources.REFRESH_MENU, MenuGroup.LOCAL,
                    (elements, view) => FilesystemSandboxUtil.RefreshSandboxAndRemoteChangesWithProgress(elements[0].DisplayName), OnlyOne),
                new ActionMenuContribution<SandboxWorkingCopy>(ScmWinExplorerResources.Unset, MenuGroup.LOCAL, (elements, view) => FilesystemSandboxUtil.DisconnectSandbox(elements[0].DisplayName), OnlyOne))
        {
        }

        private static bool OnlyOne(IList<SandboxWorkingCopy> elements)
        {
            return elements.Count == 1;
        }
    }
}

namespace com.ibm.team.explorer.scm.contextmenus.stream
{
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.scm.common.wrappers;

    /// <summary>The context menu of a stream: open it in the web UI.</summary>
    public class StreamWinExplorerContextMenu : WinExplorerContextMenu
    {
        /// <summary>
        /// Offered only for one selected element that is a stream. Trimming the trailing slashes of
        /// the repository URL leaves a single slash before "resource" in the web link, which ends
        /// with the item id.
        /// </summary>
        public StreamWinExplorerContextMenu()
            : base(new ActionMenuContribution<WorkspaceWrapper>(ScmUILibraryCommonMessages.OpenInWeb, MenuGroup.PROPERTIES,
                (elements, view) => Shell32.OpenFile(elements[0].RepositoryURL.TrimEnd('/') + "/resource/itemOid/com.ibm.team.scm.Workspace/" + elements[0].ItemId),
                elements => elements.Count == 1 && elements[0].IsStream))
        {
        }
    }
}

namespace com.ibm.team.explorer.scm.contextmenus.workspace
{
    using com.ibm.team.scm.common.wrappers;

    /// <summary>The context menu of a repository workspace loaded in the current sandbox: accept all incoming changes, deliver all outgoing ones.</summary>
    public class WorkspaceWinExplorerContextMenu : WinExplorerContextMenu
    {
        /// <summary>
        /// Both items use the first selected workspace; IsLoadedWorkspace offers them only for one
        /// non-stream workspace while a copy file area is set.
        /// </summary>
        public WorkspaceWinExplorerContextMenu()
            : base(new ActionMenuContribution<WorkspaceWrapper>(ScmUILibraryCommonMessages.ACCEPT_TITLE, MenuGroup.REPOSITORY, (elements, view) => Flow(ScmUILibraryCommonMessages.ACCEPT_TITLE, elements[0], true), IsLoadedWorkspace),
                new ActionMenuContribution<WorkspaceWrapper>(ScmUILibraryCommonMessages.DeliverTitle, MenuGroup.REPOSITORY, (elements, view) => Flow(ScmUILibraryCommonMessages.DeliverTitle, elements[0], false), IsLoadedWorkspace))
        {
        }

        private static void Flow(string title, WorkspaceWrapper workspace, bool accept)
        {
            // Reads the workspace's component ids from its repository with a null monitor, then
            // flows all of them with the workspace id given, so Flow looks up no workspace.
            Flow(title, workspace.ItemId, FilesystemClient.DefaultInstance.GetWorkspaceDetails(
                com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspace.RepositoryURL),
                workspace.ItemId, false, true, new NullProgressMonitor()).ComponentItemIds, accept);
        }

        private static bool IsLoadedWorkspace(IList<WorkspaceWrapper> elements)
        {
            return elements.Count == 1 && !elements[0].IsStream && SyncCache.Instance.GetCopyFileArea() != null;
        }
    }
}

namespace com.ibm.team.explorer.scm.contextmenus.component
{
    using com.ibm.team.scm.common.wrappers;

    /// <summary>The context menu of components loaded in the current sandbox: accept their incoming changes, deliver their outgoing ones.</summary>
    public class ComponentWinExplorerContextMenu : WinExplorerContextMenu
    {
        /// <summary>
        /// Passes each selected component's item id with no workspace id, so Flow looks up each
        /// component's own workspace and sandbox.
        /// </summary>
        public ComponentWinExplorerContextMenu()
            : base(new ActionMenuContribution<ComponentWrapper>(ScmUILibraryCommonMessages.ACCEPT_TITLE, MenuGroup.REPOSITORY, (elements, view) => Flow(ScmUILibraryCommonMessages.ACCEPT_TITLE, null, elements.Select(c => c.ItemId), true), IsLoaded),
                new ActionMenuContribution<ComponentWrapper>(ScmUILibraryCommonMessages.DeliverTitle, MenuGroup.REPOSITORY, (elements, view) => Flow(ScmUILibraryCommonMessages.DeliverTitle, null, elements.Select(c => c.ItemId), false), IsLoaded))
        {
        }

        private static bool IsLoaded(IList<ComponentWrapper> elements)
        {
            // Depends only on a copy file area being set, not on the selected elements.
            return SyncCache.Instance.GetCopyFileArea() != null;
        }
    }
}
