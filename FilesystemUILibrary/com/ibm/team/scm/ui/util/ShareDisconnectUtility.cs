using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>What a share takes: the sandbox, the folders and the share wizard's choices.</summary>
    public class ShareArguments
    {
        public ShareWizardOutput Output;
        public string Sandbox;
        /// <summary>Whether a Visual Studio solution is shared with the folders (never in Explorer).</summary>
        public bool ShareSolution;
        public IList<string> ShareRoots;
    }

    /// <summary>What a disconnect takes: the sandbox and the shared folders.</summary>
    public class DisconnectArguments
    {
        public string Sandbox;
        /// <summary>Whether a Visual Studio solution is disconnected with the folders (never in Explorer).</summary>
        public bool IncludesSolution;
        public IList<string> ShareRoots;
    }

    /// <summary>Shares folders of a sandbox into a component of a repository workspace, and disconnects them.</summary>
    public static class ShareDisconnectUtility
    {
        /// <summary>
        /// Shares the folders into the component chosen in the wizard (a new one when it names none) and checks their
        /// files in, in a new change set.
        /// </summary>
        public static ShareResultDTO Share(ShareArguments args, out bool componentCreated, out bool workspaceCreated, out WorkspaceWorkingCopy workspace, IProgressMonitor monitor)
        {
            ShareWizardOutput output = args.Output;
            ShareResultDTO result = FilesystemClient.DefaultInstance.Share(args.Sandbox, output.Repository.ConnectionInfo.RepositoryURI, output.Repository.RepositoryId,
                output.WorkspaceItemId, output.ComponentItemId, output.NewComponentName,
                output.NewComponentVisibility == null ? null : output.NewComponentVisibility.ReadScope, args.ShareRoots.ToArray(),
                output.IgnorePatterns.Select(p => p.Glob).ToArray(), new SubProgressMonitor(monitor, 40));
            CheckinUndoUtility.CheckIn(args.Sandbox, args.ShareRoots, null, true, ScmUILibraryCommonMessages.ShareComment, new SubProgressMonitor(monitor, 60));
            componentCreated = result.ComponentCreated;
            workspaceCreated = false;
            workspace = new WorkspaceWorkingCopy(output.Repository, output.WorkspaceItemId);
            return result;
        }

        /// <returns>the folders disconnected</returns>
        public static object Disconnect(DisconnectArguments args, IProgressMonitor monitor)
        {
            FilesystemClient.DefaultInstance.Disconnect(args.Sandbox, args.ShareRoots.ToArray(), monitor);
            SandboxInformatonCache.DefaultInstance.Refresh(args.Sandbox, args.ShareRoots, monitor);
            return args.ShareRoots;
        }
    }
}
