using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>Compares a file of the sandbox with its version in the repository workspace or in the flow target.</summary>
    public static class CompareWithUtility
    {
        /// <summary>The local file against the version it was loaded or last checked in as.</summary>
        public static void Compare(string sandbox, string path)
        {
            CompareWithVersions(sandbox, path, false, false, ScmUILibraryCommonMessages.LocalLabel, ScmUILibraryCommonMessages.WorkspaceVersionLabel);
        }

        /// <summary>The local file against its version in the flow target (stream) of the workspace.</summary>
        public static void CompareWithRemote(string sandbox, string path)
        {
            CompareWithVersions(sandbox, path, false, true, ScmUILibraryCommonMessages.LocalLabel, ScmUILibraryCommonMessages.FlowTargetVersionLabel);
        }

        /// <summary>Fetches the two versions in the background, then opens the compare editor on them.</summary>
        /// <param name="leftFromWorkspace">true: the left side is the workspace version, else the local file</param>
        /// <param name="rightFromFlowTarget">true: the right side is the flow target's version, else the workspace's</param>
        internal static void CompareWithVersions(string sandbox, string path, bool leftFromWorkspace, bool rightFromFlowTarget, string leftLabel, string rightLabel)
        {
            string left = path, right = null;
            bool fetched = OperationUtil.Run(ScmUILibraryCommonMessages.CompareTitle, ScmUILibraryCommonMessages.CompareError, monitor =>
            {
                if (leftFromWorkspace)
                {
                    left = GetRemoteVersion(sandbox, path, false, new SubProgressMonitor(monitor, 50));
                }
                right = GetRemoteVersion(sandbox, path, rightFromFlowTarget, new SubProgressMonitor(monitor, 50));
            });
            if (fetched)
            {
                OpenCompareEditor.Open(left, leftLabel, right, rightLabel, !leftFromWorkspace);
            }
        }

        /// <returns>a temporary file holding the shared file's version in its workspace or in the workspace's flow target</returns>
        internal static string GetRemoteVersion(string sandbox, string path, bool flowTarget, IProgressMonitor monitor)
        {
            FilesystemClient client = FilesystemClient.DefaultInstance;
            ResourcePropertiesDTO properties = client.GetResourceProperties(sandbox, path, monitor);
            if (!properties.Shared || properties.Share == null)
            {
                throw new ResourceNotFoundException(string.Format(ScmUILibraryCommonMessages.NotShared, path));
            }
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(properties.Share.RepositoryId);
            string repositoryUrl = repository.ConnectionInfo.RepositoryURI, workspace = properties.Share.ContextItemId;
            if (flowTarget)
            {
                bool isStream, pendingChanges;
                string name, itemId, shareId, iconUrl;
                client.GetFlowTargetInfo(repository, path, sandbox, properties.Share.ContextItemId, properties.Share.ComponentItemId, out repositoryUrl,
                    out isStream, out workspace, out name, out itemId, out pendingChanges, out shareId, out iconUrl, monitor);
            }
            ScmVersionable versionable = client.GetRemoteItemInfo(repository, path, sandbox, properties.Share.ContextItemId, workspace, repositoryUrl,
                properties.Share.ComponentItemId, PathUtil.GetResourcePath(properties.RemotePath), monitor);
            return client.GetRemoteFile(repository, workspace, properties.Share.ComponentItemId, versionable.Versionable.ItemId,
                versionable.Versionable.StateId, Path.GetFileName(path), monitor);
        }
    }
}
