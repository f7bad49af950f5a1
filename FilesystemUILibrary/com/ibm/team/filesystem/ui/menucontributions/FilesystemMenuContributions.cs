/*
 * Context-menu actions for files, change sets, workspaces and components, each registered with a
 * title, a menu group and an action over the selected wrappers. File actions hand the selected
 * paths to ignore or lock utilities. Discard and unload run under OperationUtil.Run with a monitor
 * and refresh the sandbox's changes afterwards. Load, reload and unload use LoadSelection both to
 * enable the item and to turn the selection into a repository workspace and a list of components.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    /// <summary>Adds the selected files and folders to the ignore list of their folders.</summary>
    public class IgnoreMenuContribution : ActionMenuContribution<ResourceWrapper>
    {
        public IgnoreMenuContribution()
            : base(ScmUILibraryCommonMessages.IgnoreTitle, MenuGroup.LOCAL, (elements, view) =>
            {
                // Ignore calls are made once per sandbox, because the selection can span several
                // sandboxes.
                foreach (IGrouping<string, ResourceWrapper> sandbox in elements.GroupBy(e => e.Sandbox))
                {
                    IgnoreUnignoreUtility.Ignore(sandbox.Key, null, sandbox.Select(e => e.Path).ToList());
                }
            })
        {
        }
    }

    /// <summary>Takes the selected files and folders out of the ignore list of their folders.</summary>
    public class UnIgnoreMenuContribution : ActionMenuContribution<ResourceWrapper>
    {
        public UnIgnoreMenuContribution()
            : base(ScmUILibraryCommonMessages.Unignore, MenuGroup.LOCAL, (elements, view) =>
            {
                foreach (IGrouping<string, ResourceWrapper> sandbox in elements.GroupBy(e => e.Sandbox))
                {
                    IgnoreUnignoreUtility.Unignore(sandbox.Key, null, sandbox.Select(e => e.Path).ToList());
                }
            })
        {
        }
    }

    /// <summary>Locks the selected files in the flow target.</summary>
    public class LockResourcesMenuContribution : ActionMenuContribution<FileItemWrapper>
    {
        public LockResourcesMenuContribution()
            : base(ScmUILibraryCommonMessages.LockTitle, MenuGroup.REPOSITORY, (elements, view) => LockUnlockUtility.LockResources(elements.Select(e => e.Path).ToList()))
        {
        }
    }

    /// <summary>Unlocks the selected files in the flow target.</summary>
    public class UnlockResourcesMenuContribution : ActionMenuContribution<FileItemWrapper>
    {
        public UnlockResourcesMenuContribution()
            : base(ScmUILibraryCommonMessages.UnlockTitle, MenuGroup.REPOSITORY, (elements, view) => LockUnlockUtility.UnlockResources(elements.Select(e => e.Path).ToList()))
        {
        }
    }

    /// <summary>Discards the selected outgoing change sets from the workspace of the current sandbox that holds them.</summary>
    public class DiscardChangeSetMenuContribution : ActionMenuContribution<ChangeSetWrapper>
    {
        public DiscardChangeSetMenuContribution(FilesystemOperationContextManager context)
            : base(ScmUILibraryCommonMessages.Discard, MenuGroup.REPOSITORY, (elements, view) => OperationUtil.Run(ScmUILibraryCommonMessages.Discard, "The change sets could not be discarded.", monitor =>
            {
                // Each component's workspace and sandbox are looked up separately, so one
                // selection can discard from several workspaces.
                foreach (IGrouping<string, ChangeSetWrapper> component in elements.GroupBy(c => c.ComponentItemId))
                {
                    string sandbox;
                    string workspace = context.GetWorkspaceOfComponent(component.Key, out sandbox, monitor);
                    FilesystemClient.DefaultInstance.Discard(sandbox, workspace, component.Key, component.Select(c => c.ItemId).ToArray(), monitor);
                    // Sandbox changes are refreshed after each component's discard, inside the
                    // same monitor.
                    FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, monitor);
                }
            }))
        {
        }
    }

    /// <summary>Loads the selected workspace (all its components) or components into a folder the user picks.</summary>
    public class SimpleLoadMenuContribution : ActionMenuContribution<Wrapper>
    {
        /// <summary>
        /// The item is enabled only for one workspace or components of one workspace. Cancelling
        /// the folder dialog loads nothing.
        /// </summary>
        public SimpleLoadMenuContribution(MenuCommand command)
            : base(command, MenuGroup.REPOSITORY, (elements, view) =>
            {
                // The dialog starts at the current sandbox, or at an empty path when none is set.
                FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = SyncCache.Instance.GetCopyFileArea() ?? string.Empty };
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    LoadSelection.Load(elements, dialog.SelectedPath);
                }
            }, LoadSelection.IsOneWorkspace)
        {
        }
    }

    /// <summary>Loads the selected workspace or components again into the current sandbox.</summary>
    public class SimpleReloadMenuContribution : ActionMenuContribution<Wrapper>
    {
        /// <summary>
        /// The item is enabled only when there is a current sandbox, since the load targets that
        /// folder.
        /// </summary>
        public SimpleReloadMenuContribution(MenuCommand command)
            : base(command, MenuGroup.REPOSITORY, (elements, view) => LoadSelection.Load(elements, SyncCache.Instance.GetCopyFileArea()),
                elements => LoadSelection.IsOneWorkspace(elements) && SyncCache.Instance.GetCopyFileArea() != null)
        {
        }
    }

    /// <summary>Takes the selected workspace or components out of the current sandbox; their files stay.</summary>
    public class SimpleUnloadMenuContribution : ActionMenuContribution<Wrapper>
    {
        public SimpleUnloadMenuContribution(MenuCommand command)
            : base(command, MenuGroup.REPOSITORY, (elements, view) => OperationUtil.Run(command.Text, "The components could not be unloaded.", monitor =>
            {
                string sandbox = SyncCache.Instance.GetCopyFileArea();
                // Passing false and a null component list for a workspace unloads all of its
                // components.
                FilesystemClient.DefaultInstance.Unload(sandbox, LoadSelection.Workspace(elements), LoadSelection.Components(elements), false, monitor);
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, monitor);
            }), elements => LoadSelection.IsOneWorkspace(elements) && SyncCache.Instance.GetCopyFileArea() != null)
        {
        }
    }

    /// <summary>A selection of one workspace, or of components of one workspace, to load or unload.</summary>
    internal static class LoadSelection
    {
        internal static bool IsOneWorkspace(IList<Wrapper> elements)
        {
            // The selection must be non-empty (Distinct on an empty list counts zero) and must
            // name a single workspace id. It can be either one element or only components.
            // Example: one WorkspaceWrapper passes, but a WorkspaceWrapper plus a component of the
            // same workspace fails.
            return elements.All(e => e is WorkspaceWrapper || e is ComponentWrapper) && elements.Select(Workspace).Distinct().Count() == 1
                && (elements.Count == 1 || elements.All(e => e is ComponentWrapper));
        }

        internal static string Workspace(Wrapper element)
        {
            WorkspaceWrapper workspace = element as WorkspaceWrapper;
            // The cast relies on IsOneWorkspace having ruled out other wrapper types; any other
            // type throws InvalidCastException.
            return workspace != null ? workspace.ItemId : ((ComponentWrapper) element).WorkspaceItemId;
        }

        internal static string Workspace(IList<Wrapper> elements)
        {
            // The first element stands for the whole selection, which IsOneWorkspace has checked
            // to share one workspace.
            return Workspace(elements[0]);
        }

        /// <returns>the item ids of the selected components, or null (all) for a workspace</returns>
        internal static string[] Components(IList<Wrapper> elements)
        {
            // A workspace selection is always a single element, so checking the first element is
            // enough to decide between all components and the listed ones.
            return elements[0] is WorkspaceWrapper ? null : elements.Cast<ComponentWrapper>().Select(c => c.ItemId).ToArray();
        }

        internal static void Load(IList<Wrapper> elements, string folder)
        {
            // The repository is taken from the first element's URL, and the wizard data opens with
            // the new-load option.
            new LoadWizardData(null, TeamRepositoryClient.DefaultInstance.GetTeamRepository(elements[0].RepositoryURL), Workspace(elements),
                Components(elements), folder, LoadWizardData.LoadRepoOption.LOAD_NEW).Show();
        }
    }
}
