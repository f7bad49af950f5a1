using System;
using System.Collections;
using System.IO;

namespace com.ibm.team.foundation.core.io
{
    /// <summary>
    /// Path helpers that accept the forms Explorer hands over: relative paths, trailing separators,
    /// mixed separators and the long path prefix. Paths compare without case on Windows.
    /// </summary>
    public static class ResilientPath
    {
        private const string LONG_PATH_PREFIX = @"\\?\";

        private static StringComparison Comparison
        {
            // On Windows, paths compare without case; elsewhere they compare ordinally.
            get { return Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal; }
        }

        /// <returns>the full path without long path prefix and trailing separator; null or empty stays so</returns>
        public static string GetResilientPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            // The long path prefix is dropped, and @"\\?\UNC\server\share" becomes
            // @"\\server\share".
            if (path.StartsWith(LONG_PATH_PREFIX, StringComparison.Ordinal))
            {
                path = path.Substring(LONG_PATH_PREFIX.Length);
                if (path.StartsWith(@"UNC\", StringComparison.OrdinalIgnoreCase))
                {
                    path = @"\\" + path.Substring(4);
                }
            }
            // Alternate separators are turned into the main one first. A relative path resolves
            // against the current directory.
            path = Path.GetFullPath(path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
            string root = Path.GetPathRoot(path);
            // Trailing separators are stripped, but never from the root: @"C:\" stays as is, while
            // @"C:\dir\\" becomes @"C:\dir".
            while (path.Length > root.Length && path[path.Length - 1] == Path.DirectorySeparatorChar)
            {
                path = path.Substring(0, path.Length - 1);
            }
            return path;
        }

        public static string GetFullPath(string path)
        {
            return GetResilientPath(path);
        }

        /// <returns>the parent folder, or null for a root or an empty path</returns>
        public static string GetDirectoryName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Path.GetDirectoryName returns null for a root.
            return Path.GetDirectoryName(GetResilientPath(path));
        }

        public static string GetFileName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            // Trailing separators are trimmed first, so @"C:\dir\" gives "dir". The path is not
            // otherwise made full.
            return Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        }

        public static string Combine(string path1, string path2)
        {
            // Leading separators of path2 are removed so that Path.Combine keeps path1: "a" and
            // @"\b" give @"a\b".
            return Path.Combine(path1, path2.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        }

        public static bool IsDirectory(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(GetResilientPath(path));
        }

        public static bool IsFile(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(GetResilientPath(path));
        }

        public static bool Equals(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2))
            {
                // Two null or empty paths are equal; one empty and one set are not.
                return string.IsNullOrEmpty(path1) && string.IsNullOrEmpty(path2);
            }
            return string.Equals(GetResilientPath(path1), GetResilientPath(path2), Comparison);
        }

        /// <returns>whether path lies below parent (at any depth); a path is not its own child</returns>
        public static bool IsChildOf(string path, string parent)
        {
            return GetRelativePath(path, parent) != null;
        }

        /// <returns>whether path lies right inside parent</returns>
        public static bool IsDirectChildOf(string path, string parent)
        {
            string relative = GetRelativePath(path, parent);
            // A relative part with no separator left is one level down.
            return relative != null && relative.IndexOf(Path.DirectorySeparatorChar) < 0;
        }

        /// <returns>the path relative to parent, or null when path does not lie below parent</returns>
        public static string GetRelativePath(string path, string parent)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(parent))
            {
                return null;
            }
            string child = GetResilientPath(path);
            string root = GetResilientPath(parent);
            // The separator is added so that @"C:\dirx" is not taken as lying below @"C:\dir". A
            // root such as @"C:\" already ends with one.
            if (root[root.Length - 1] != Path.DirectorySeparatorChar)
            {
                root += Path.DirectorySeparatorChar;
            }
            // Equal length means the same path, which is not a child. Example: @"C:\a\b\c" below
            // @"C:\a" gives @"b\c".
            if (child.Length <= root.Length || !child.StartsWith(root, Comparison))
            {
                return null;
            }
            return child.Substring(root.Length);
        }

        /// <returns>whether one of the items is a path equal to path</returns>
        public static bool Contains(IEnumerable items, string path)
        {
            if (items == null)
            {
                return false;
            }
            foreach (object item in items)
            {
                // Items that are not strings become null and are compared as empty paths.
                if (Equals(item as string, path))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
