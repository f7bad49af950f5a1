using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// What the Pending Changes view shows instead of pending changes, made by its host: at first (no sandbox
    /// set) the ways to get one; then, as the view tells it, the log in to the repository of the current
    /// sandbox or the way to browse a sandbox that has nothing pending.
    /// </summary>
    public abstract class AbstractPendingChangesInitialPage : UserControl
    {
        /// <summary>The current sandbox has pending changes in this repository, which is not logged in.</summary>
        public abstract void SetRepository(string repositoryURI);

        /// <summary>The current sandbox has no pending changes.</summary>
        public abstract void SetSandbox(string sandbox);
    }
}
