/*
 * Reads two texts of the view from the assembly's embedded resources, once, when the class is
 * first used.
 */
using System.Resources;

namespace com.ibm.team.filesystem.ui.resources
{
    /// <summary>The texts of the Pending Changes view, read from FileSystemUILibraryCommonResources.resx.</summary>
    public static class FileSystemUILibraryCommonResources
    {
        /// <summary>
        /// The base name has to match the namespace-qualified name of the embedded .resources data,
        /// or the lookups fail.
        /// </summary>
        private static readonly ResourceManager resources = new ResourceManager(
            "com.ibm.team.filesystem.ui.resources.FileSystemUILibraryCommonResources", typeof(FileSystemUILibraryCommonResources).Assembly);

        public static readonly string PendingChangesViewTitle = resources.GetString("PendingChangesViewTitle");
        public static readonly string NoComment = resources.GetString("NoComment");
    }
}
