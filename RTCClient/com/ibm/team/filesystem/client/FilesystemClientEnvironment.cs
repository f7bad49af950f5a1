namespace com.ibm.team.filesystem.client
{
    /// <summary>What the host of the filesystem client asks of its views: help to find the pending changes and team artifacts views.</summary>
    public static class FilesystemClientEnvironment
    {
        public static bool NeedHelpToNavigateToPendingChanges { get; set; }

        public static bool NeedHelpToNavigateToTeamArtifacts { get; set; }
    }
}
