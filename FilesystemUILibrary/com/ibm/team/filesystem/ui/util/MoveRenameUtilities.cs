using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>Moves files and folders to another folder of the sandbox; the moves are local changes until checked in.</summary>
    public static class MoveFilesUtility
    {
        /// <summary>Asks for the target folder, then moves the files and folders into it.</summary>
        public static void MoveFilesOrFolders(string sandbox, IList<string> paths)
        {
            string target = AskTargetFolder(sandbox);
            if (target != null)
            {
                OperationUtil.Run(ScmUILibraryCommonMessages.MoveTitle, ScmUILibraryCommonMessages.MoveError, monitor => Move(sandbox, paths, target, monitor));
            }
        }

        /// <summary>Moves the files and folders into the target folder of the same sandbox.</summary>
        public static void Move(string sandbox, IList<string> paths, string targetFolder, IProgressMonitor monitor)
        {
            if (FilesystemClient.DefaultInstance.GetCopyFileArea(targetFolder) != sandbox)
            {
                throw new ResourceNotFoundException(string.Format(ScmUILibraryCommonMessages.NotInASandbox, targetFolder));
            }
            List<string> moved = new List<string>();
            foreach (string path in paths)
            {
                string target = Path.Combine(targetFolder, Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar)));
                FilesystemClient.DefaultInstance.Move(sandbox, path, target, monitor);
                moved.Add(target);
            }
            SandboxInformatonCache.DefaultInstance.Refresh(sandbox, moved, monitor);
        }

        internal static string AskTargetFolder(string sandbox)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = sandbox, Description = ScmUILibraryCommonMessages.MoveTargetLabel })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }
    }

    /// <summary>Moves a file or folder to another folder of the sandbox and checks the move in at once, so the repository has it.</summary>
    public static class MoveInRepositoryUtility
    {
        /// <summary>Asks for the target folder, then moves the file or folder there and checks the move in.</summary>
        public static void MoveResourcesInRepository(string sandbox, string shareDir, string path)
        {
            string target = MoveFilesUtility.AskTargetFolder(sandbox);
            if (target != null)
            {
                OperationUtil.Run(ScmUILibraryCommonMessages.MoveTitle, ScmUILibraryCommonMessages.MoveError, monitor =>
                {
                    MoveFilesUtility.Move(sandbox, new List<string> { path }, target, monitor);
                    CheckinUndoUtility.CheckIn(sandbox, new List<string> { path, Path.Combine(target, Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar))) },
                        null, false, null, monitor);
                });
            }
        }
    }

    /// <summary>Renames a file or folder of the sandbox; the rename is a local change until checked in.</summary>
    public static class RenameFilesUtility
    {
        /// <summary>Asks for the new name, then renames the file or folder.</summary>
        public static void RenameFileOrFolder(string sandbox, string path, bool isDirectory)
        {
            string name = AskNewName(path);
            if (!string.IsNullOrEmpty(name) && name != Path.GetFileName(path))
            {
                OperationUtil.Run(ScmUILibraryCommonMessages.RenameTitle, ScmUILibraryCommonMessages.RenameError, monitor => Rename(sandbox, path, name, monitor));
            }
        }

        /// <summary>Gives the file or folder the new name in its folder.</summary>
        public static void Rename(string sandbox, string path, string newName, IProgressMonitor monitor)
        {
            if (newName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new IOException(string.Format(ScmUILibraryCommonMessages.InvalidName, newName));
            }
            string target = Path.Combine(Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar)), newName);
            FilesystemClient.DefaultInstance.Move(sandbox, path, target, monitor);
            SandboxInformatonCache.DefaultInstance.Refresh(sandbox, new List<string> { target }, monitor);
        }

        private static string AskNewName(string path)
        {
            InputDialog dialog = new InputDialog(null, ScmUILibraryCommonMessages.RenameTitle, ScmUILibraryCommonMessages.NewNameLabel, Path.GetFileName(path));
            return WPFUtil.ShowModalDialog(dialog) == true ? dialog.Value.Trim() : null;
        }
    }
}
