using System;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client
{
    public partial class FilesystemClient
    {
        /// <summary>Sets the comment of a change set that is outgoing in the workspace's component.</summary>
        public void SetChangeSetComment(string sandbox, string workspaceItemId, string componentItemId, string changeSetItemId, string comment, IProgressMonitor monitor)
        {
            ParmsChangeSetComment parms = new ParmsChangeSetComment();
            parms.sandboxPath = sandbox;
            parms.workspaceItemId = workspaceItemId;
            parms.componentItemId = componentItemId;
            parms.changeSetItemId = changeSetItemId;
            parms.comment = comment;
            Service().postChangeSetComment(parms, monitor);
        }

        /// <summary>Repairs the metadata of the sandbox (rebuilt when damaged, migrated when older).</summary>
        public void RepairSandbox(string sandbox, IProgressMonitor monitor)
        {
            ParmsSandbox parms = new ParmsSandbox();
            parms.sandboxPath = sandbox;
            Service().postRepair(parms, monitor);
        }

        /// <summary>
        /// Shares folders at the top of the sandbox (made one if it is not yet) into a component of the workspace, a new
        /// one of the name and read scope when componentItemId is null; their files become local additions to check in, but for the
        /// ignore patterns, written in each folder's .jazzignore.
        /// </summary>
        public ShareResultDTO Share(string sandbox, string repositoryUrl, string repositoryId, string workspaceItemId, string componentItemId,
            string componentName, string readScope, string[] roots, string[] ignorePatterns, IProgressMonitor monitor)
        {
            ParmsShare parms = new ParmsShare();
            parms.sandboxPath = sandbox;
            parms.repositoryUrl = repositoryUrl;
            parms.repositoryId = repositoryId;
            parms.workspaceItemId = workspaceItemId;
            parms.componentItemId = componentItemId;
            parms.componentName = componentName;
            parms.readScope = readScope;
            parms.roots = roots;
            parms.ignorePatterns = ignorePatterns;
            return Service().postShare(parms, monitor);
        }

        /// <summary>Disconnects shared folders: they stay on disk, no longer shared.</summary>
        public void Disconnect(string sandbox, string[] roots, IProgressMonitor monitor)
        {
            ParmsVersionables parms = new ParmsVersionables();
            parms.sandboxPath = sandbox;
            parms.paths = roots;
            Service().postDisconnect(parms, monitor);
        }

        /// <returns>the URLs of the artifacts linked to the shared file</returns>
        public string[] GetRelatedArtifacts(string sandbox, string path, IProgressMonitor monitor)
        {
            return Service().getRelatedArtifacts(RelatedArtifact(sandbox, path, null), monitor).Urls ?? new string[0];
        }

        /// <summary>Links the artifact at the URL to the shared file.</summary>
        public void AddRelatedArtifact(string sandbox, string path, string url, IProgressMonitor monitor)
        {
            Service().postAddRelatedArtifact(RelatedArtifact(sandbox, path, url), monitor);
        }

        /// <summary>Takes the link to the artifact at the URL off the shared file.</summary>
        public void RemoveRelatedArtifact(string sandbox, string path, string url, IProgressMonitor monitor)
        {
            Service().postRemoveRelatedArtifact(RelatedArtifact(sandbox, path, url), monitor);
        }

        private static ParmsRelatedArtifact RelatedArtifact(string sandbox, string path, string url)
        {
            ParmsRelatedArtifact parms = new ParmsRelatedArtifact();
            parms.sandboxPath = sandbox;
            parms.path = path;
            parms.url = url;
            return parms;
        }
    }
}

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [Serializable]
    public class ParmsChangeSetComment : IParameterWrapper
    {
        public string sandboxPath;
        public string workspaceItemId;
        public string componentItemId;
        public string changeSetItemId;
        public string comment;
    }

    [Serializable]
    public class ParmsShare : IParameterWrapper
    {
        public string sandboxPath;
        public string repositoryUrl;
        public string repositoryId;
        public string workspaceItemId;
        public string componentItemId;
        public string componentName;
        public string readScope;
        public string[] roots;
        public string[] ignorePatterns;
    }

    [Serializable]
    public class ParmsRelatedArtifact : IParameterWrapper
    {
        public string sandboxPath;
        public string path;
        public string url;
    }
}
