using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>Check in and undo of the local changes of selected files and folders.</summary>
    public static class CheckinUndoUtility
    {
        /// <summary>
        /// Checks in the local changes at or below the paths: with a comment into a new change set per component,
        /// else (or when addToQueue) into the component's current change set, or a new one when it has none.
        /// </summary>
        public static void CheckIn(string sandbox, string shareDir, IList<string> paths, bool addToQueue, string comment)
        {
            bool toNew = !addToQueue && !string.IsNullOrEmpty(comment);
            OperationUtil.Run(ScmUILibraryCommonMessages.CheckInTitle, ScmUILibraryCommonMessages.CheckInError,
                monitor => CheckIn(sandbox, paths, null, toNew, comment, monitor));
        }

        /// <summary>Checks in the local changes at or below the paths into the change set, or into a new one (with the comment).</summary>
        public static void CheckinToAChangeset(string sandbox, string shareDir, IList<string> paths, string changeSetId, bool newChangeSet, string comment)
        {
            OperationUtil.Run(ScmUILibraryCommonMessages.CheckInTitle, ScmUILibraryCommonMessages.CheckInError,
                monitor => CheckIn(sandbox, paths, newChangeSet ? null : changeSetId, newChangeSet, comment, monitor));
        }

        /// <summary>Asks for a new comment of the outgoing change set that holds the files' changes, starting from its comment, and sets it.</summary>
        public static void EditOutgoingChangeSetComment(string sandbox, IList<string> paths)
        {
            OutgoingFileSyncInformation changeSet = null;
            if (!OperationUtil.Run(ScmUILibraryCommonMessages.EditCommentTitle, ScmUILibraryCommonMessages.EditCommentError,
                monitor => changeSet = FindOutgoingChangeSet(sandbox, paths, monitor)))
            {
                return;
            }
            if (changeSet == null)
            {
                OperationUtil.Notify(ScmUILibraryCommonMessages.EditCommentTitle, ScmUILibraryCommonMessages.NoOutgoingChangeSet);
                return;
            }
            string comment = null;
            bool ok = false;
            if (FilesystemUtil.GetChangeSetComment(null, changeSet.changeSetSyncDTO.Comment, ref comment, ref ok))
            {
                OperationUtil.Run(ScmUILibraryCommonMessages.EditCommentTitle, ScmUILibraryCommonMessages.EditCommentError,
                    monitor => SetOutgoingChangeSetComment(sandbox, paths, comment, monitor));
            }
        }

        /// <summary>Gives the outgoing change set that holds the changes of the files the comment.</summary>
        public static void SetOutgoingChangeSetComment(string sandbox, IList<string> paths, string comment, IProgressMonitor monitor)
        {
            OutgoingFileSyncInformation changeSet = FindOutgoingChangeSet(sandbox, paths, monitor);
            if (changeSet == null)
            {
                throw new ResourceNotFoundException(ScmUILibraryCommonMessages.NoOutgoingChangeSet);
            }
            FilesystemClient.DefaultInstance.SetChangeSetComment(sandbox, changeSet.wkspSyncDTO.WorkspaceItemId, changeSet.compSyncDTO.ComponentItemId,
                changeSet.changesetId, comment, monitor);
            SandboxInformatonCache.DefaultInstance.Refresh(sandbox, paths, monitor);
        }

        /// <returns>the latest outgoing change set holding changes of the files, or null</returns>
        private static OutgoingFileSyncInformation FindOutgoingChangeSet(string sandbox, IList<string> paths, IProgressMonitor monitor)
        {
            string[] ids = FilesystemUtil.GetVersionableIds(monitor, paths.ToArray(), sandbox);
            OutgoingFileSyncInformation[] outgoing;
            SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(ids, out outgoing, monitor);
            foreach (OutgoingFileSyncInformation o in outgoing)
            {
                ChangeSetSyncDTO holding = o.compSyncDTO.Outgoing.LastOrDefault(cs => cs.VersionableItemIds != null && cs.VersionableItemIds.Intersect(ids).Any());
                if (holding != null)
                {
                    return new OutgoingFileSyncInformation { wkspSyncDTO = o.wkspSyncDTO, compSyncDTO = o.compSyncDTO, changeSetSyncDTO = holding, changesetId = holding.ChangeSetItemId };
                }
            }
            return null;
        }

        /// <summary>Undoes the local changes of the versionables at or below the paths: their base versions come back.</summary>
        public static void Undo(string sandbox, string shareDir, IList<string> paths, IList<string> versionableIds)
        {
            OperationUtil.Run(ScmUILibraryCommonMessages.UndoTitle, ScmUILibraryCommonMessages.UndoError, monitor =>
            {
                FilesystemClient.DefaultInstance.Undo(sandbox, paths.ToArray(), versionableIds == null ? null : versionableIds.ToArray(), monitor);
                SandboxInformatonCache.DefaultInstance.Refresh(sandbox, paths, monitor);
            });
        }

        internal static void CheckIn(string sandbox, IList<string> paths, string changeSetId, bool toNew, string comment, IProgressMonitor monitor)
        {
            UnresolvedFileSyncInfo[] changes = FilesystemUtil.GetLocalChanges(sandbox, paths, monitor);
            if (changes.Length == 0)
            {
                OperationUtil.Notify(ScmUILibraryCommonMessages.CheckInTitle, ScmUILibraryCommonMessages.NothingToCheckIn);
                return;
            }
            OutgoingFileSyncInformation[] current = toNew || changeSetId != null ? new OutgoingFileSyncInformation[0] : FilesystemUtil.GetCurrentChangeSets(changes, monitor);
            foreach (IGrouping<string, UnresolvedFileSyncInfo> component in changes.GroupBy(c => c.componentItemId))
            {
                UnresolvedFileSyncInfo first = component.First();
                OutgoingFileSyncInformation active = current.FirstOrDefault(o => o.compSyncDTO.ComponentItemId == component.Key && o.wkspSyncDTO.WorkspaceItemId == first.workspaceItemId);
                CheckInResultDTO result = FilesystemClient.DefaultInstance.CheckInVersionables(sandbox, first.repositoryUrl, first.workspaceItemId, component.Key,
                    changeSetId ?? (active == null ? null : active.changesetId), comment, null, component.Select(c => c.path).ToArray(), null, monitor);
                if (result.CommitDilemma != null && (result.ChangeSetsCommitted == null || result.ChangeSetsCommitted.Length == 0))
                {
                    OperationUtil.Notify(ScmUILibraryCommonMessages.CheckInTitle, ScmUILibraryCommonMessages.CheckInDilemma);
                }
            }
            SandboxInformatonCache.DefaultInstance.Refresh(sandbox, paths, monitor);
        }
    }
}
