using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>Helpers of an accept of selected files.</summary>
    public static class AcceptFilesUtility
    {
        /// <summary>Runs the accept once the repositories of the share are logged in.</summary>
        public static void DoLoginBeforeAccept(string sandbox, string shareDir, ThreadStart accept)
        {
            FilesystemUtil.DoLoginOperation(sandbox, new[] { shareDir }, ScmUILibraryCommonMessages.ACCEPT_TITLE, accept, true);
        }

        /// <returns>whether the incoming change sets change more versionables than those given</returns>
        public static bool DoIncomingChangeSetsHaveMoreVersionableIds(IProgressMonitor monitor, IncomingFileSyncInformation[] incoming, string[] versionableIds)
        {
            return incoming.Any(i => (i.changeSetSyncDTO.VersionableItemIds ?? new string[0]).Except(versionableIds).Any());
        }
    }
}
