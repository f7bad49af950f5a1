using com.ibm.team.repository;

namespace com.ibm.team.filesystem.common.exceptions
{
    /// <summary>The sandbox's copy of a workspace is behind the workspace in the repository: the shares named must be reloaded.</summary>
    public class WorkspaceOutofSyncException : TeamRepositoryException
    {
        public WorkspaceOutofSyncException(string[] outOfSyncShares)
            : base("The sandbox is out of sync with its repository workspace: " + string.Join(", ", outOfSyncShares))
        {
        }
    }
}
