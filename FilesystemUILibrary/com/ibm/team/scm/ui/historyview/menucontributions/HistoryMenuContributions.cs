/*
 * Three menu entries show history in a HistoryWindowManager window: for one file of a sandbox, for
 * one component, or for one repository workspace. Each entry hands the manager a delegate that
 * reads the change sets, and the manager runs that delegate in the background. The internal
 * History helper resolves the repository from the element's URL and reads the history of one
 * component in one workspace.
 */
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.historyview.standalone;
using com.ibm.team.scm.ui.historyview.view.inputs;

namespace com.ibm.team.scm.ui.historyview.menucontributions
{
    /// <summary>Shows the history of the selected file.</summary>
    public class FileHistoryMenuContribution : ActionMenuContribution<FileItemWrapper>
    {
        public FileHistoryMenuContribution(HistoryWindowManager manager)
            : base(ScmUILibraryCommonMessages.ShowHistory, MenuGroup.PROPERTIES,
                (elements, view) => manager.ShowHistory(Path.GetFileName(elements[0].Path), new ChangeSetsFromExternalFile(elements[0].Sandbox, elements[0].Path)),
                elements => elements.Count == 1)
        {
        }
    }

    /// <summary>Shows the change sets of the selected component in its workspace.</summary>
    public class ComponentHistoryMenuContribution : ActionMenuContribution<ComponentWrapper>
    {
        public ComponentHistoryMenuContribution(HistoryWindowManager manager)
            : base(ScmUILibraryCommonMessages.ShowHistory, MenuGroup.PROPERTIES,
                (elements, view) => manager.ShowHistory(elements[0].Name, monitor => History.Of(elements[0], elements[0].WorkspaceItemId, elements[0].ItemId, monitor)),
                elements => elements.Count == 1)
        {
        }
    }

    /// <summary>Shows the change sets of all the components of the selected repository workspace.</summary>
    public class OperationHistoryMenuContribution : ActionMenuContribution<Wrapper>
    {
        public OperationHistoryMenuContribution(HistoryWindowManager manager)
            : base(ScmUILibraryCommonMessages.ShowWorkspaceHistory, MenuGroup.PROPERTIES, (elements, view) =>
            {
                // This cast cannot fail, because the enable test admits only a single
                // WorkspaceWrapper, even though the contribution accepts any Wrapper.
                WorkspaceWrapper workspace = (WorkspaceWrapper) elements[0];
                // The workspace's components are read first, then the history of each one.
                // SelectMany joins these lists in component order, so each component's change sets
                // appear as a block rather than merged into one list.
                manager.ShowHistory(workspace.Name, monitor => ScmClient.DefaultInstance.GetComponentsByWorkspace(History.Repository(workspace), workspace.ItemId, monitor)
                    .SelectMany(c => History.Of(workspace, workspace.ItemId, c.ItemId, monitor)).ToArray());
            }, elements => elements.Count == 1 && elements[0] is WorkspaceWrapper)
        {
        }
    }

    internal static class History
    {
        internal static ITeamRepository Repository(Wrapper element)
        {
            return TeamRepositoryClient.DefaultInstance.GetTeamRepository(element.RepositoryURL);
        }

        internal static ChangeSetDTO[] Of(Wrapper element, string workspaceItemId, string componentItemId, IProgressMonitor monitor)
        {
            // A history without change sets yields an empty array, so the SelectMany above and the
            // window's Select never receive null.
            return ScmClient.DefaultInstance.GetComponentHistory(Repository(element), workspaceItemId, componentItemId, monitor).ChangeSets ?? new ChangeSetDTO[0];
        }
    }
}
