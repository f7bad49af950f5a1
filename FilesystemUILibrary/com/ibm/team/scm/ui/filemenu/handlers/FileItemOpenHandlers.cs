/*
 * Two command handlers open a file item. The local handler passes the item's path to OpenFile. The
 * remote handler first fetches a version of the file from the repository, then sends the fetched
 * path through the same OpenFile. Each handler keeps the item it was built with. CmdCanExecute
 * decides whether the command is enabled, and CmdExecuted does the work.
 */
using System.IO;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.filemenu.handlers
{
    /// <summary>Opens the local copy of a file with the host's file opener.</summary>
    public class FileItemOpenLocalHandler
    {
        private readonly FileItemWrapper file;

        public FileItemOpenLocalHandler(FileItemWrapper file, object parentView)
        {
            this.file = file;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            OpenFile(file.Path);
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled only while the local copy exists on disk, so it is disabled
            // once the file is missing.
            e.CanExecute = File.Exists(file.Path);
        }

        internal static void OpenFile(string path)
        {
            // The host's opener, set in ScmClientUIEnvironment, takes precedence; the shell opens
            // the file only when no opener has been set.
            if (ScmClientUIEnvironment.CurrentFileOpenUtility != null)
            {
                ScmClientUIEnvironment.CurrentFileOpenUtility.OpenFile(path, false);
            }
            else
            {
                Shell32.OpenFile(path);
            }
        }
    }

    /// <summary>
    /// Opens the repository version of a file (fetched to a temporary file); with refreshBeforeOpen the version is the
    /// file's current one in its workspace, else the one the selection holds.
    /// </summary>
    public class FileItemOpenRemoteHandler
    {
        private readonly FileItemWrapper file;
        private readonly bool refreshBeforeOpen;

        public FileItemOpenRemoteHandler(FileItemWrapper file, object parentView, bool refreshBeforeOpen)
        {
            this.file = file;
            this.refreshBeforeOpen = refreshBeforeOpen;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string fetched = null;
            // The fetched path is opened only when Run returns true; otherwise fetched is not
            // opened at all.
            if (OperationUtil.Run(ScmUILibraryCommonMessages.OpenRemoteFile, ScmUILibraryCommonMessages.OpenRemoteError, monitor => fetched = Fetch(monitor)))
            {
                FileItemOpenLocalHandler.OpenFile(fetched);
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Fetch needs all three values: the repository URL to reach the repository, and the
            // workspace and item ids to name what to fetch. StateId and Sandbox are not checked
            // here because Fetch uses the selection's state when no refresh happens.
            e.CanExecute = file.ItemId != null && file.WorkspaceItemId != null && file.RepositoryURL != null;
        }

        private string Fetch(IProgressMonitor monitor)
        {
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(file.RepositoryURL);
            string stateId = file.StateId;
            // Without a sandbox the remote path cannot be looked up, so the selection's own state
            // id is used even when refreshBeforeOpen is set.
            if (refreshBeforeOpen && file.Sandbox != null)
            {
                // The file's remote path in the sandbox locates its current versionable in the
                // workspace. That versionable's state id then replaces the selection's, so the
                // newest state is fetched.
                string remotePath = FilesystemClient.DefaultInstance.GetResourceProperties(file.Sandbox, file.Path, monitor).RemotePath;
                ScmVersionable current = FilesystemClient.DefaultInstance.GetRemoteItemInfo(repository, file.Path, file.Sandbox, file.WorkspaceItemId,
                    file.WorkspaceItemId, file.RepositoryURL, file.ComponentItemId, PathUtil.GetResourcePath(remotePath), monitor);
                stateId = current.Versionable.StateId;
            }
            // The fetched copy is named after the file alone; for example, a path ending in
            // src\a.cs is fetched under the name a.cs.
            return FilesystemClient.DefaultInstance.GetRemoteFile(repository, file.WorkspaceItemId, file.ComponentItemId, file.ItemId, stateId,
                Path.GetFileName(file.Path), monitor);
        }
    }
}
