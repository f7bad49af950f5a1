/*
 * Declares the two routed UI commands a file's context menu uses to open the local or the remote
 * copy of a file, each labelled with text from the shared messages.
 */
using System.Windows.Input;
using com.ibm.team.scm.ui;

namespace com.ibm.team.explorer.scm.commands
{
    /// <summary>The commands of a file's context menu in the Explorer views.</summary>
    public static class WinExplorerFileCommands
    {
        public static readonly RoutedUICommand OpenLocalFile =
            new RoutedUICommand(ScmUILibraryCommonMessages.OpenLocalFile, "WinExpOpenLocalFile", typeof(WinExplorerFileCommands));

        public static readonly RoutedUICommand OpenRemoteFile =
            new RoutedUICommand(ScmUILibraryCommonMessages.OpenRemoteFile, "WinExpOpenRemoteFile", typeof(WinExplorerFileCommands));
    }
}
