namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Labels of the Pending Changes items of the file context menu.
    /// </summary>
    internal static class PendingChangesConstants
    {
        /// <summary>
        /// The trailing ellipsis is part of the label text.
        /// </summary>
        public const string PendingChangesStatus = "Pending Changes Status...";
        public const string ShowPendingChanges = "Show Pending Changes";
    }
}
