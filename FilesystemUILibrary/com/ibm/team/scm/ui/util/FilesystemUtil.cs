using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>Sandbox helpers of the file commands: the local changes of a selection and their change sets.</summary>
    public static class FilesystemUtil
    {
        /// <summary>
        /// Tells whether the paths (files, or folders and what is below them) have local changes, and gives the
        /// comment of the current change set those changes would be checked in to.
        /// </summary>
        /// <returns>the comment, or null when there is no current change set for them</returns>
        public static string GetCommentFromChangeset(string sandbox, IList<string> paths, out bool pendingChanges, IProgressMonitor monitor)
        {
            UnresolvedFileSyncInfo[] changes = GetLocalChanges(sandbox, paths, monitor);
            pendingChanges = changes.Length > 0;
            OutgoingFileSyncInformation current = GetCurrentChangeSets(changes, monitor).FirstOrDefault();
            return current == null ? null : current.changeSetSyncDTO.Comment;
        }

        /// <summary>Asks the user for a change set comment, starting from the old one.</summary>
        /// <returns>whether the user answered with OK (then the comment is set)</returns>
        public static bool GetChangeSetComment(DependencyObject parent, string oldComment, ref string comment, ref bool okButton)
        {
            InputDialog dialog = new InputDialog(parent, ScmUILibraryCommonMessages.CheckInTitle, ScmUILibraryCommonMessages.ChangeSetCommentLabel, oldComment ?? string.Empty);
            okButton = WPFUtil.ShowModalDialog(dialog) == true;
            if (okButton)
            {
                comment = dialog.Value;
            }
            return okButton;
        }

        /// <summary>The file or folder whose resource properties are asked; with refresh, the sandbox cache is brought up to date with them.</summary>
        public class GetResourcePropertiesArgs
        {
            public readonly string Sandbox;
            public readonly string Path;
            public readonly bool Refresh;

            public GetResourcePropertiesArgs(string sandbox, string path)
                : this(sandbox, path, false)
            {
            }

            public GetResourcePropertiesArgs(string sandbox, string path, bool refresh)
            {
                Sandbox = sandbox;
                Path = path;
                Refresh = refresh;
            }
        }

        public static ResourcePropertiesDTO DoGetResourceProperties(GetResourcePropertiesArgs args, IProgressMonitor monitor)
        {
            ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(args.Sandbox, args.Path, monitor);
            if (args.Refresh)
            {
                SandboxInformatonCache.DefaultInstance.Refresh(args.Sandbox, new[] { args.Path }, monitor);
            }
            return properties;
        }

        /// <returns>the URLs of the repositories the shared paths come from</returns>
        public static string[] GetRepositoryURLs(string sandbox, string[] paths, IProgressMonitor monitor)
        {
            return paths.Select(p => FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, p, monitor))
                .Where(p => p.Shared && p.Share != null).Select(p => p.Share.RepositoryId).Distinct()
                .Select(FilesystemClient.DefaultInstance.GetRepositoryUrl).Where(url => url != null).ToArray();
        }

        /// <summary>
        /// Runs the delegate (on this thread) after making sure, when validateConnections is set, that the repositories
        /// of the paths are logged in (the user is asked to log in where one is not).
        /// </summary>
        public static void DoLoginOperation(string sandbox, string[] paths, string title, Delegate operation, bool validateConnections)
        {
            if (validateConnections)
            {
                string[] urls = null;
                if (!OperationUtil.Run(title, ScmUILibraryCommonMessages.RepositoriesError, monitor => urls = GetRepositoryURLs(sandbox, paths, monitor)))
                {
                    return;
                }
                foreach (string url in urls)
                {
                    RepositoryConnectionUtils.ValidateRepositoryConnection((DependencyObject)null, url);
                }
            }
            operation.DynamicInvoke();
        }

        /// <summary>Checks the versionables in to a new change set without comment.</summary>
        public static CheckInResultDTO CheckinVersionableIdsToNewChangeset(string sandbox, string repositoryUrl, string[] versionableIds,
            string workspaceItemId, string componentItemId, IProgressMonitor monitor)
        {
            return FilesystemClient.DefaultInstance.CheckInVersionables(sandbox, repositoryUrl, workspaceItemId, componentItemId, null, null,
                versionableIds, null, null, monitor);
        }

        /// <returns>whether workspaces of the current sandbox are out of sync with their sandbox (their ids given)</returns>
        public static bool AreThereOutOfSyncWorkspaces(out List<string> workspaceItemIds, IProgressMonitor monitor)
        {
            workspaceItemIds = SyncCache.Instance.GetOutOfSyncWorkspaceIds(monitor);
            return workspaceItemIds.Count > 0;
        }

        /// <summary>Tells the user that workspaces are out of sync and the sandbox needs a refresh.</summary>
        public static void WarnOutOfSyncWorkspaces(WorkspaceOutofSyncException e)
        {
            MessageDialog.SimpleErrorMessage(null, ScmUILibraryCommonMessages.WorkspaceOutOfSyncTitle, ScmUILibraryCommonMessages.WorkspaceOutOfSyncMessage);
        }

        /// <summary>Announces a conflict when some of the paths are in conflict after an accept.</summary>
        public static void WarnOnConflict(string[] paths, string sandbox)
        {
            if (paths.Select(p => SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(p)).Any(i => i != null && i.Conflict))
            {
                OperationUtil.Notify(ScmUILibraryCommonMessages.ConflictTitle, ScmUILibraryCommonMessages.ConflictDetailedMessage);
            }
        }

        /// <summary>Compares the incoming version of the file (the flow target's) with the one in the workspace.</summary>
        public static void CompareIncomingWithPreviousProgress(string sandbox, string path)
        {
            CompareWithUtility.CompareWithVersions(sandbox, path, true, true, ScmUILibraryCommonMessages.WorkspaceVersionLabel, ScmUILibraryCommonMessages.FlowTargetVersionLabel);
        }

        /// <summary>Compares the local file in conflict (mine) with the incoming version (proposed).</summary>
        public static void ConflictCompareWithProgress(string sandbox, string path)
        {
            CompareWithUtility.CompareWithVersions(sandbox, path, false, true, ScmUILibraryCommonMessages.LocalLabel, ScmUILibraryCommonMessages.FlowTargetVersionLabel);
        }

        /// <summary>
        /// The baselines of the flow targets of the shares of the paths that the workspaces do not have yet: those of a
        /// flow target whose component has incoming change sets, the latest first.
        /// </summary>
        public static IncomingBaselineInformation[] GetIncomingBaslinesForShares(string sandbox, string[] paths, IProgressMonitor monitor)
        {
            List<IncomingBaselineInformation> found = new List<IncomingBaselineInformation>();
            IEnumerable<ShareDTO> shares = paths.Select(p => FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, p, monitor).Share)
                .Where(s => s != null).GroupBy(s => s.ContextItemId + "/" + s.ComponentItemId).Select(g => g.First());
            foreach (ShareDTO share in shares)
            {
                string root = System.IO.Path.Combine(sandbox, PathUtil.GetResourcePath(share.Path));
                IncomingFileSyncInformation[] incoming;
                SyncCache.Instance.GetChangesetDataForIncomingFiles(new[] { root }, GetVersionableIds(monitor, new[] { root }, sandbox), out incoming, monitor);
                IncomingFileSyncInformation component = incoming.FirstOrDefault(i => i.compSyncDTO.ComponentItemId == share.ComponentItemId);
                if (component == null)
                {
                    continue;
                }
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(share.RepositoryId);
                string target = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, share.ContextItemId, true, false, monitor).FlowTargetItemId;
                found.AddRange(ScmClient.DefaultInstance.GetBaselines(repository, target, monitor).Reverse().Select(b => new IncomingBaselineInformation
                {
                    wkspSyncDTO = component.wkspSyncDTO, compSyncDTO = component.compSyncDTO,
                    baselineSyncDTO = new BaselineSyncDTO { BaselineItemId = b.ItemId, Name = b.Name }
                }));
            }
            return found.ToArray();
        }

        /// <returns>the versionable ids of the shared files and folders at or below the paths</returns>
        public static string[] GetVersionableIds(IProgressMonitor monitor, string[] paths, string sandbox)
        {
            List<string> ids = new List<string>();
            foreach (string path in paths)
            {
                IEnumerable<string> below = Directory.Exists(path)
                    ? Directory.EnumerateFileSystemEntries(path, "*", SearchOption.AllDirectories).Where(p => !p.Contains(SandboxUtil.METADATA_FOLDER))
                    : new string[0];
                foreach (string item in new[] { path }.Concat(below))
                {
                    string id = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, item, monitor).ItemId;
                    if (id != null)
                    {
                        ids.Add(id);
                    }
                }
            }
            return ids.Distinct().ToArray();
        }

        /// <summary>The local changes of the sandbox at or below the paths; the sandbox is made the current one.</summary>
        internal static UnresolvedFileSyncInfo[] GetLocalChanges(string sandbox, IList<string> paths, IProgressMonitor monitor)
        {
            if (SyncCache.Instance.GetCopyFileArea() != sandbox)
            {
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, monitor);
            }
            List<string> selected = paths.Select(Path.GetFullPath).ToList();
            return SyncCache.Instance.GetUnresolvedFiles(monitor).Where(u => selected.Any(p => IsAtOrBelow(Path.GetFullPath(u.path), p))).ToArray();
        }

        /// <summary>The current outgoing change set of each component with some of the changes.</summary>
        internal static OutgoingFileSyncInformation[] GetCurrentChangeSets(UnresolvedFileSyncInfo[] changes, IProgressMonitor monitor)
        {
            OutgoingFileSyncInformation[] outgoing;
            SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(changes.Select(c => c.versionId).Where(id => id != null).ToArray(), out outgoing, monitor);
            return outgoing.GroupBy(o => o.changesetId).Select(g => g.First()).ToArray();
        }

        internal static bool IsAtOrBelow(string path, string folder)
        {
            return path == folder || path.StartsWith(folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
        }
    }
}
