using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using com.ibm.team.filesystem.client;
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
