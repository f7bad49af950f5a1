/*
 * Context-menu entries for change sets, workspaces, components and baselines. Each passes the base
 * class a label, a menu group, an action over the selected elements and, for most entries, a
 * condition the selection must meet, usually exactly one element. Work that changes a change set
 * goes through ChangeSetActions.Run, which finds the sandbox and workspace that hold the change
 * set's component and refreshes that sandbox afterwards. The two replace entries first call
 * ChangeSetActions.Without to take the component out of a workspace, then add the wanted
 * configuration of it back in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.dto;
using com.ibm.team.scm.ui.util;
using com.ibm.team.workitem.client.internalimpl;

namespace com.ibm.team.scm.ui.menucontributions
{
    /// <summary>Opens the selected change sets in the web UI of their repository.</summary>
    public class OpenChangeSetInWebMenuContribution : ActionMenuContribution<ChangeSetWrapper>
    {
        /// <summary>
        /// Each selected change set is opened separately, so selecting three opens three addresses.
        /// </summary>
        public OpenChangeSetInWebMenuContribution()
            : base(ScmUILibraryCommonMessages.OpenInWeb, MenuGroup.PROPERTIES, (elements, view) =>
            {
                foreach (ChangeSetWrapper changeSet in elements)
                {
                    Shell32.OpenFile(ChangeSetActions.Url(changeSet));
                }
            })
        {
        }
    }

    /// <summary>Copies the web addresses of the selected change sets to the clipboard.</summary>
    public class CopyUrlTextChangeSetMenuContribution : ActionMenuContribution<ChangeSetWrapper>
    {
        /// <summary>
        /// The addresses are joined with line breaks, so two selected change sets put two lines on
        /// the clipboard.
        /// </summary>
        public CopyUrlTextChangeSetMenuContribution()
            : base(ScmUILibraryCommonMessages.CopyUrl, MenuGroup.PROPERTIES, (elements, view) => Clipboard.SetText(string.Join(Environment.NewLine, elements.Select(ChangeSetActions.Url))))
        {
        }
    }

    /// <summary>Sets the comment of the selected outgoing change set.</summary>
    public class EditChangeSetCommentMenuContribution : ActionMenuContribution<ChangeSetWrapper>
    {
        public EditChangeSetCommentMenuContribution()
            : base(ScmUILibraryCommonMessages.EditCommentMenu, MenuGroup.REPOSITORY, (elements, view) =>
            {
                // Ask returns null only when the dialog is cancelled; an empty comment is not null
                // and is still applied.
                string comment = ChangeSetActions.Ask(ScmUILibraryCommonMessages.EditComment, ScmUILibraryCommonMessages.ChangeSetCommentLabel);
                if (comment != null)
                {
                    // Only elements[0] is used; the condition at the end of the constructor admits
                    // a selection of exactly one.
                    ChangeSetActions.Run(ScmUILibraryCommonMessages.EditComment, elements[0], (sandbox, workspace, monitor) =>
                        FilesystemClient.DefaultInstance.SetChangeSetComment(sandbox, workspace, elements[0].ComponentItemId, elements[0].ItemId, comment, monitor));
                }
            }, elements => elements.Count == 1)
        {
        }
    }

    /// <summary>Reverses the selected change set: a new outgoing change set puts its files back as they were before it.</summary>
    public class ReverseChangeSetMenuContribution : ActionMenuContribution<ChangeSetWrapper>
    {
        /// <summary>
        /// The reversal is made in the workspace found for the change set's component, and the
        /// sandbox is refreshed afterwards by ChangeSetActions.Run.
        /// </summary>
        public ReverseChangeSetMenuContribution()
            : base(ScmUILibraryCommonMessages.Reverse, MenuGroup.REPOSITORY, (elements, view) => ChangeSetActions.Run(ScmUILibraryCommonMessages.Reverse, elements[0], (sandbox, workspace, monitor) =>
                FilesystemClient.DefaultInstance.Reverse(sandbox, workspace, elements[0].ComponentItemId, elements[0].ItemId, monitor)),
                elements => elements.Count == 1)
        {
        }
    }

    /// <summary>Associates work items (change requests), asked by number, with the selected change set.</summary>
    public class OslcChangeSetMenuContribution : ActionMenuContribution<ChangeSetWrapper>
    {
        public OslcChangeSetMenuContribution()
            : base(ScmUILibraryCommonMessages.AssociateWorkItemMenu, MenuGroup.REPOSITORY, (elements, view) =>
            {
                string numbers = ChangeSetActions.Ask(ScmUILibraryCommonMessages.AssociateWorkItem, "Work item numbers, separated by commas:");
                if (numbers != null)
                {
                    ChangeSetActions.Run(ScmUILibraryCommonMessages.AssociateWorkItem, elements[0], (sandbox, workspace, monitor) =>
                    {
                        ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(elements[0].RepositoryURL);
                        // The input is split on commas and spaces with empty pieces dropped, so
                        // "12, 34" gives "12" and "34". Each number is looked up on its own as a
                        // work item of the change set's repository, and its item id is collected.
                        string[] workItems = numbers.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(n => WorkItemClient.DefaultInstance.GetWorkItemById(n, repository, false, false, false, false, monitor).ItemId).ToArray();
                        FilesystemClient.DefaultInstance.LinkWorkItems(sandbox, workspace, elements[0].ComponentItemId, elements[0].ItemId, workItems, false, monitor);
                    });
                }
            }, elements => elements.Count == 1)
        {
        }
    }

    /// <summary>Makes the flow target of the selected workspace hold the workspace's configuration of its components (or of the selected ones).</summary>
    public class ReplaceInFlowTargetMenuContribution : ActionMenuContribution<Wrapper>
    {
        /// <summary>
        /// The condition accepts either a single workspace, or any set of components that all
        /// belong to the same workspace as the first one.
        /// </summary>
        public ReplaceInFlowTargetMenuContribution()
            : base(ScmUILibraryCommonMessages.ReplaceInFlowTarget, MenuGroup.REPOSITORY, (elements, view) => OperationUtil.Run(ScmUILibraryCommonMessages.ReplaceInFlowTarget, "The flow target could not be replaced.", monitor =>
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(elements[0].RepositoryURL);
                WorkspaceWrapper selected = elements[0] as WorkspaceWrapper;
                // For components the workspace comes from the first element, which is valid for
                // all of them because of the selection condition.
                string workspaceId = selected != null ? selected.ItemId : ((ComponentWrapper) elements[0]).WorkspaceItemId;
                // A selected workspace brings in all of its components from the workspace details;
                // otherwise only the selected components are used.
                string[] components = selected != null
                    ? FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, workspaceId, false, true, monitor).ComponentItemIds
                    : elements.Cast<ComponentWrapper>().Select(c => c.ItemId).ToArray();
                string targetId = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, workspaceId, true, false, monitor).FlowTargetItemId;
                // With no flow target the operation stops before anything in the repository is
                // changed.
                if (targetId == null)
                {
                    throw new ResourceNotFoundException("The workspace has no flow target");
                }
                // The selected workspace is the source whose configuration of each component is
                // copied.
                Workspace seed = ScmClient.DefaultInstance.GetWorkspace(repository, workspaceId, monitor).Workspace;
                // Each component is first removed from the flow target if the target holds it,
                // then added from the seed, so the target's copy is replaced rather than merged. A
                // failure part way leaves the earlier components already replaced.
                foreach (string component in components)
                {
                    Workspace target = ChangeSetActions.Without(repository, targetId, component, monitor);
                    ScmClient.DefaultInstance.AddComponentsToWorkspace(repository, target, seed,
                        new List<ComponentWorkingCopy> { new ComponentWorkingCopy(repository, component, null, null, null) }, monitor);
                }
            }), elements => elements.All(e => e is ComponentWrapper && ((ComponentWrapper) e).WorkspaceItemId == ((ComponentWrapper) elements[0]).WorkspaceItemId) || (elements.Count == 1 && elements[0] is WorkspaceWrapper))
        {
        }
    }

    /// <summary>Replaces the selected component in its workspace with its configuration in a baseline of the workspace, asked by name.</summary>
    public class ComponentReplaceWithMenuContribution : ActionMenuContribution<ComponentWrapper>
    {
        public ComponentReplaceWithMenuContribution()
            : base(ScmUILibraryCommonMessages.ReplaceWithBaselineMenu, MenuGroup.REPOSITORY, (elements, view) =>
            {
                string name = ChangeSetActions.Ask(ScmUILibraryCommonMessages.ReplaceWithBaseline, "Baseline name:");
                if (name != null)
                {
                    OperationUtil.Run(ScmUILibraryCommonMessages.ReplaceWithBaseline, "The component could not be replaced.", monitor =>
                    {
                        ComponentWrapper component = elements[0];
                        ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(component.RepositoryURL);
                        // The name must match exactly, using a case-sensitive comparison. When
                        // several baselines share the name, the first one returned is used.
                        BaselineSet baseline = ScmClient.DefaultInstance.GetBaselines(repository, component.WorkspaceItemId, monitor).FirstOrDefault(b => b.Name == name);
                        if (baseline == null)
                        {
                            throw new ResourceNotFoundException("The workspace has no baseline " + name);
                        }
                        // The component is removed from its own workspace first, then added back
                        // as it is in the chosen baseline.
                        ScmClient.DefaultInstance.AddBaselinedComponentToWorkspace(repository,
                            ChangeSetActions.Without(repository, component.WorkspaceItemId, component.ItemId, monitor), baseline.ItemId, component.ItemId, monitor);
                    });
                }
            }, elements => elements.Count == 1)
        {
        }
    }

    /// <summary>Lists the baselines of the selected component's workspace.</summary>
    public class GraphicalBaselineMenuContribution : ActionMenuContribution<ComponentWrapper>
    {
        public GraphicalBaselineMenuContribution()
            : base(ScmUILibraryCommonMessages.ShowBaselines, MenuGroup.PROPERTIES, (elements, view) =>
            {
                BaselineSet[] baselines = null;
                // When reading the baselines fails, Run returns false and no window is shown.
                if (OperationUtil.Run(ScmUILibraryCommonMessages.ShowBaselines, "The baselines could not be read.", monitor => baselines = ScmClient.DefaultInstance.GetBaselines(
                    TeamRepositoryClient.DefaultInstance.GetTeamRepository(elements[0].RepositoryURL), elements[0].WorkspaceItemId, monitor)))
                {
                    // The window is titled with the component's name and lists the baseline names
                    // in the order they were returned.
                    new Window { Title = elements[0].Name, Width = 400, Height = 300, Content = new ListBox { ItemsSource = baselines.Select(b => b.Name).ToList() } }.Show();
                }
            }, elements => elements.Count == 1)
        {
        }
    }

    /// <summary>Shows the name, item id and component of the selected baseline.</summary>
    public class BaselinePropertiesMenuContribution : ActionMenuContribution<BaselineWrapper>
    {
        /// <summary>
        /// The message box shows three lines: the name, the item id and the component id, with the
        /// name also used as the caption.
        /// </summary>
        public BaselinePropertiesMenuContribution()
            : base(ScmUILibraryCommonMessages.BaselineProperties, MenuGroup.PROPERTIES, (elements, view) =>
                MessageBox.Show(elements[0].Name + Environment.NewLine + elements[0].ItemId + Environment.NewLine + elements[0].ComponentItemId, elements[0].Name),
                elements => elements.Count == 1)
        {
        }
    }

    /// <summary>
    /// Helpers shared by the change-set entries: building a change set's web address, asking for
    /// text, and running work against a change set's sandbox and workspace.
    /// </summary>
    internal static class ChangeSetActions
    {
        internal static string Url(ChangeSetWrapper changeSet)
        {
            // Trailing slashes are trimmed from the repository URL so the joined address has no
            // double slash before the resource path.
            return changeSet.RepositoryURL.TrimEnd('/') + "/resource/itemOid/com.ibm.team.scm.ChangeSet/" + changeSet.ItemId;
        }

        /// <returns>the text the user entered, or null when cancelled</returns>
        internal static string Ask(string title, string message)
        {
            // Unlike the rename dialog, the value is returned untrimmed, so leading and trailing
            // spaces reach the caller.
            InputDialog dialog = new InputDialog(null, title, message, string.Empty);
            return WPFUtil.ShowModalDialog(dialog) == true ? dialog.Value : null;
        }

        /// <summary>Runs the work on the change set in the workspace of the current sandbox that holds its component, then refreshes the sandbox.</summary>
        internal static void Run(string title, ChangeSetWrapper changeSet, Action<string, string, IProgressMonitor> work)
        {
            // The error message is the title followed by " failed.".
            OperationUtil.Run(title, title + " failed.", monitor =>
            {
                string sandbox;
                // The sandbox is returned through the out parameter together with the workspace
                // that holds the component; the work receives both.
                string workspace = FilesystemOperationContextManager.DefaultInstance.GetWorkspaceOfComponent(changeSet.ComponentItemId, out sandbox, monitor);
                work(sandbox, workspace, monitor);
                // The refresh runs only after the work has succeeded; an exception from the work
                // skips it.
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, monitor);
            });
        }

        /// <returns>the workspace once the component is taken out of it (when it held it)</returns>
        internal static Workspace Without(ITeamRepository repository, string workspaceId, string componentId, IProgressMonitor monitor)
        {
            // The workspace is read first so that it is returned unchanged when it does not hold
            // the component.
            Workspace workspace = ScmClient.DefaultInstance.GetWorkspace(repository, workspaceId, monitor).Workspace;
            if (ScmClient.DefaultInstance.GetComponentsByWorkspace(repository, workspaceId, monitor).Any(c => c.ItemId == componentId))
            {
                // The workspace returned by the delete replaces the earlier one, so callers add
                // components to the updated state.
                workspace = ScmClient.DefaultInstance.DeleteComponentFromWorkspace(repository, workspace, componentId, monitor).Workspace;
            }
            return workspace;
        }
    }
}
