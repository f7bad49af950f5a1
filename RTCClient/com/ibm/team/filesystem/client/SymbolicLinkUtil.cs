using System.IO;

namespace com.ibm.team.filesystem.client
{
    /// <summary>Symbolic links in sandboxes: the daemon does not follow them, so nothing below one is shared.</summary>
    public static class SymbolicLinkUtil
    {
        public static bool IsPathSymlink(string path)
        {
            return (File.Exists(path) || Directory.Exists(path)) && (File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0;
        }

        /// <summary>Finds the nearest symbolic link among the folder and its parents up to the sandbox.</summary>
        /// <returns>whether there is one</returns>
        public static bool GetSymlinkParent(string folder, string sandbox, out string symlinkParentPath)
        {
            for (DirectoryInfo directory = new DirectoryInfo(folder); directory != null && directory.FullName.StartsWith(sandbox); directory = directory.Parent)
            {
                if (IsPathSymlink(directory.FullName))
                {
                    symlinkParentPath = directory.FullName;
                    return true;
                }
            }
            symlinkParentPath = null;
            return false;
        }

        /// <returns>whether the path can be worked on: not when it lies below a symbolic link of the sandbox</returns>
        public static bool CanWorkInspiteOfSymlinkParent(string sandbox, string path, bool hasSymlinkParent)
        {
            return !hasSymlinkParent;
        }
    }
}
