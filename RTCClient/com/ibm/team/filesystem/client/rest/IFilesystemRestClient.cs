using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.client.rest
{
    /// <summary>
    /// The services of the local SCM daemon, which keeps the sandboxes: their shares, the base version of
    /// each loaded file, and the work done on the files against the repository workspaces.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.rest.IFilesystemRestClient")]
    public interface IFilesystemRestClient
    {
        ResourcePropertiesDTO getResourceProperties(ParmsResourceProperties parms, IProgressMonitor monitor);

        string getRepositoryUrl(ParmsRepository parms, IProgressMonitor monitor);

        /// <summary>Loads components of a repository workspace into the sandbox, making it one.</summary>
        void postLoad(ParmsLoad parms, IProgressMonitor monitor);

        /// <summary>Compares the files with their base and the workspaces with their flow targets.</summary>
        SyncDTO getSync(ParmsSandbox parms, IProgressMonitor monitor);

        CheckInResultDTO postCheckin(ParmsCheckin parms, IProgressMonitor monitor);

        /// <summary>Puts the base version of changed files back.</summary>
        void postUndo(ParmsVersionables parms, IProgressMonitor monitor);

        /// <summary>Locks the files in the flow target of their workspace (unlock when lock is false).</summary>
        void postLock(ParmsLock parms, IProgressMonitor monitor);

        /// <summary>Adds the files to the .jazzignore of their folder (removes them when ignore is false).</summary>
        void postIgnore(ParmsIgnore parms, IProgressMonitor monitor);

        /// <summary>Moves or renames a file or folder of the sandbox; checked in, the move is made in the repository.</summary>
        void postMove(ParmsMove parms, IProgressMonitor monitor);

        WorkspaceDetailsDTO getWorkspaceDetails(ParmsWorkspaceDetails parms, IProgressMonitor monitor);

        /// <summary>Accepts incoming change sets of the flow target into the workspace and the sandbox; files changed on both sides are left in conflict.</summary>
        void postAccept(ParmsChangeSets parms, IProgressMonitor monitor);

        /// <summary>Delivers outgoing change sets of the workspace to its flow target.</summary>
        void postDeliver(ParmsChangeSets parms, IProgressMonitor monitor);

        /// <summary>Resolves conflicts with "mine", "proposed", "merged" or "auto".</summary>
        void postResolve(ParmsResolve parms, IProgressMonitor monitor);

        /// <summary>Discards outgoing change sets from the workspace; the sandbox's files go back to the workspace's versions.</summary>
        void postDiscard(ParmsChangeSets parms, IProgressMonitor monitor);

        /// <summary>The file at a path of a component in a workspace or stream; null when there is none.</summary>
        ScmVersionable getVersionable(ParmsVersionable parms, IProgressMonitor monitor);

        string getContent(ParmsContent parms, IProgressMonitor monitor);

        /// <summary>Sets the check-in policy of all the daemon's sandboxes: whether their local changes are to be checked in automatically.</summary>
        void postCheckinPolicy(ParmsCheckinPolicy parms, IProgressMonitor monitor);

        bool getCheckinPolicy(ParmsCheckinPolicy parms, IProgressMonitor monitor);

        /// <summary>Associates work items with a change set of the workspace, or removes the associations.</summary>
        void postLinkWorkItems(ParmsLinkWorkItems parms, IProgressMonitor monitor);

        /// <summary>Reverses a change set of the workspace with a new outgoing change set; the sandbox's files follow.</summary>
        void postReverse(ParmsChangeSets parms, IProgressMonitor monitor);

        /// <summary>Takes components of a workspace out of the sandbox (all when none is named), with their files when delete.</summary>
        void postUnload(ParmsUnload parms, IProgressMonitor monitor);

        /// <summary>Sets the comment of an outgoing change set of the workspace.</summary>
        void postChangeSetComment(ParmsChangeSetComment parms, IProgressMonitor monitor);

        /// <summary>Repairs the metadata of the sandbox, or migrates it to the current version.</summary>
        void postRepair(ParmsSandbox parms, IProgressMonitor monitor);

        ShareResultDTO postShare(ParmsShare parms, IProgressMonitor monitor);

        void postDisconnect(ParmsVersionables parms, IProgressMonitor monitor);

        RelatedArtifactsDTO getRelatedArtifacts(ParmsRelatedArtifact parms, IProgressMonitor monitor);

        void postAddRelatedArtifact(ParmsRelatedArtifact parms, IProgressMonitor monitor);

        void postRemoveRelatedArtifact(ParmsRelatedArtifact parms, IProgressMonitor monitor);
    }
}
