/*
 * Compile-time constant labels for the compare and conflict-resolution commands; a const is copied
 * into every assembly that reads it, so changing a label needs those callers rebuilt.
 */
namespace com.ibm.team.filesystem.ui
{
    /// <summary>The labels of the conflict commands.</summary>
    public static class FileSystemUILibraryConstants
    {
        public const string OpenInCompareEditor = "Open in Compare Editor";
        public const string ResolveWithMine = "Resolve with Mine";
        public const string ResolveWithProposed = "Resolve with Proposed";
        public const string ResolveAsMerged = "Resolve as Merged";
        public const string AutoResolveTitle = "Auto Resolve";
    }
}
