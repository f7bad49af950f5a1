using System.Windows.Input;

namespace com.ibm.team.explorer.scm.commands
{
    /// <summary>The load and unload commands of a repository workspace's or component's context menu.</summary>
    public static class FilesystemWinExplorerCommands
    {
        public static readonly RoutedUICommand LoadWorkspace =
            new RoutedUICommand("Load...", "WinExpLoadWorkspace", typeof(FilesystemWinExplorerCommands));

        public static readonly RoutedUICommand ReloadWorkspace =
            new RoutedUICommand("Reload", "WinExpReloadWorkspace", typeof(FilesystemWinExplorerCommands));

        public static readonly RoutedUICommand UnloadWorkspaceComponent =
            new RoutedUICommand("Unload...", "WinExpUnloadWorkspaceComponent", typeof(FilesystemWinExplorerCommands));
    }
}
