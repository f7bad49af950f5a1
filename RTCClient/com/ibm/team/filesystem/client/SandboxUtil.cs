using System;
using System.IO;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client
{
    /// <summary>Sandboxes on disk: a sandbox is a folder holding the metadata folder (.jazz5) of the SCM daemon.</summary>
    public static class SandboxUtil
    {
        public const string METADATA_FOLDER = ".jazz5";

        public static bool IsDotJazzFolder(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path)
                && string.Equals(Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar)), METADATA_FOLDER, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsAnExistingSandbox(string path)
        {
            return !string.IsNullOrEmpty(path) && IsDotJazzFolder(Path.Combine(path, METADATA_FOLDER));
        }

        /// <returns>the sandbox holding the path (the path itself or a folder above it), or null</returns>
        public static string FindExistingSandboxInParentHieracrchy(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            for (DirectoryInfo directory = new DirectoryInfo(Path.GetFullPath(path)); directory != null; directory = directory.Parent)
            {
                if (IsAnExistingSandbox(directory.FullName))
                {
                    return directory.FullName;
                }
            }
            return null;
        }

        /// <returns>the root folder of the share holding the path, or null when the path is not shared</returns>
        public static string GetShareRoot(string path)
        {
            string sandbox = FindExistingSandboxInParentHieracrchy(path);
            if (sandbox == null)
            {
                return null;
            }
            ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, new NullProgressMonitor());
            return properties.Share == null ? null : Path.Combine(sandbox, PathUtil.GetResourcePath(properties.Share.Path));
        }

        /// <returns>whether the file is locked in the flow target of its workspace</returns>
        public static bool IsLocked(string path)
        {
            return LockedResourcesCache.Instance.GetLockInfo(path) != null;
        }
    }
}
