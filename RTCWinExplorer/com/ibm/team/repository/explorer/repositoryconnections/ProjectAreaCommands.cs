using System.Windows.Input;
using com.ibm.team.repository.explorer.repositoryconnections.resources;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    /// <summary>
    /// Defines the context menu commands.
    /// </summary>
    public class ProjectAreaCommands
    {
        /// <summary>Constructor.</summary>
        public ProjectAreaCommands() { }

        /// <summary>
        /// Disconnects the selected project areas.
        /// </summary>
        public static RoutedUICommand DisconnectPA = new RoutedUICommand(
                               RepositoryConnectionsNamespaceResources.DISCONNECT_MENU,
                               "WinExpDisconnectPA",
                               typeof(ProjectAreaCommands));

        /// <summary>
        /// Opens the selected project area in the web UI.
        /// </summary>
        public static RoutedUICommand OpenWebUIForProject = new RoutedUICommand(
            RepositoryConnectionsNamespaceResources.OpenWebUIForProject_Menu,
            "WinExpOpenWebUIForProject",
            typeof(ProjectAreaCommands));

        /// <summary>
        /// Refreshes the selected project areas.
        /// </summary>
        public static RoutedUICommand ProjectAreaRefresh = new RoutedUICommand(
                               RepositoryConnectionsNamespaceResources.REFRESH_MENU,
                               "WinExpRefreshProject",
                               typeof(ProjectAreaCommands));

        /// <summary>
        /// Connects to project areas.
        /// </summary>
        public static RoutedUICommand ConnectToProjectArea = new RoutedUICommand(
                               RepositoryConnectionsNamespaceResources.CONNECT_TO_PROJECT_AREAS_MENU,
                               "WinExpConnectAnyProjectArea",
                               typeof(ProjectAreaCommands));
    }
}
