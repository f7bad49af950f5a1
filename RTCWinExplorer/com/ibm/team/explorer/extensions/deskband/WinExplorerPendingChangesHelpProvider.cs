/*
 * Supplies help for the pending changes band by opening a fixed help web page through the current
 * web client UI provider.
 */
namespace com.ibm.team.explorer.extensions.deskband
{
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.process.ui;

    internal class WinExplorerPendingChangesHelpProvider:IPendingChangesHelpProvider
    {
        public void NavigateToHelp()
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL("https://help.example/scm/topics/shell_intro.html");
        }
    }
}
