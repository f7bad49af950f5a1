using System.Linq;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// The context operations on repository objects selected in the views (change sets, components) run in:
    /// the current sandbox and, in it, the repository workspace that holds a component.
    /// </summary>
    public sealed class FilesystemOperationContextManager
    {
        public static readonly FilesystemOperationContextManager DefaultInstance = new FilesystemOperationContextManager();

        /// <returns>the item id of the workspace of the current sandbox that holds the component</returns>
        /// <exception cref="ResourceNotFoundException">no sandbox is current, or none of its workspaces holds the component</exception>
        public string GetWorkspaceOfComponent(string componentItemId, out string sandbox, IProgressMonitor monitor)
        {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            if (sandbox != null)
            {
                foreach (WorkspaceSyncDTO workspace in FilesystemClient.DefaultInstance.GetSync(sandbox, monitor).Workspaces ?? new WorkspaceSyncDTO[0])
                {
                    if ((workspace.Components ?? new ComponentSyncDTO[0]).Any(c => c.ComponentItemId == componentItemId))
                    {
                        return workspace.WorkspaceItemId;
                    }
                }
            }
            throw new ResourceNotFoundException("No workspace of the current sandbox holds the component " + componentItemId);
        }
    }
}
