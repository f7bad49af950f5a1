using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.explorer.scm.commands
{
    /// <summary>The load and unload commands of a repository workspace's or component's context menu.</summary>
    public static class FilesystemWinExplorerCommands
    {
        public static readonly MenuCommand LoadWorkspace = new MenuCommand("Load...");

        public static readonly MenuCommand ReloadWorkspace = new MenuCommand("Reload");

        public static readonly MenuCommand UnloadWorkspaceComponent = new MenuCommand("Unload");
    }
}
