/*
 * Declares the routed UI commands for the repository connection actions, each pairing localized
 * display text from the resources class with a name and this class as owner type. Routed commands
 * hold no logic themselves; an element on the routing path that has a CommandBinding for one of
 * them runs it. The static initializers run once, on first use of the class.
 */
using com.ibm.team.repository.explorer.repositoryconnections.resources;
using System.Windows.Input;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
  public class RepositoryConnectionsCommands
  {
    /// <summary>
    /// The second argument becomes the command's Name and the third its OwnerType, so each name
    /// here is distinct.
    /// </summary>
    public static RoutedUICommand AcceptTeamInvite = new RoutedUICommand(RepositoryConnectionsNamespaceResources.ACCEPT_TEAM_INVITATION, "WinExpAcceptTeamInvite", typeof(RepositoryConnectionsCommands));

    public static RoutedUICommand NewRepository = new RoutedUICommand(RepositoryConnectionsNamespaceResources.JAZZ_REPOSIORY_CONNECTION_MENU, "WinExpJazzRepoConn", typeof(RepositoryConnectionsCommands));

    public static RoutedUICommand RepositoryLogOn = new RoutedUICommand(RepositoryConnectionsNamespaceResources.LOGON_MENU, "WinExpRepoLogOn", typeof(RepositoryConnectionsCommands));

    public static RoutedUICommand RepositoryLogOff = new RoutedUICommand(RepositoryConnectionsNamespaceResources.LOGOFF_MENU, "WinExpRepoLogOff", typeof(RepositoryConnectionsCommands));

    public static RoutedUICommand RepositoryDelete = new RoutedUICommand(RepositoryConnectionsNamespaceResources.DELETE_MENU, "WinExpRepoDelete", typeof(RepositoryConnectionsCommands));

    public static RoutedUICommand RepositoryProperties = new RoutedUICommand(RepositoryConnectionsNamespaceResources.PROPERTIES_MENU, "WinExpRepoLogProperties", typeof(RepositoryConnectionsCommands));
    public static RoutedUICommand ConnectToPAs = new RoutedUICommand(RepositoryConnectionsNamespaceResources.CONNECT_TO_PROJECT_AREAS_MENU, "WinExpConnectToPAs", typeof(RepositoryConnectionsCommands));
  }
}
