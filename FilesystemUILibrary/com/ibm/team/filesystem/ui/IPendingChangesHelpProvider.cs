namespace com.ibm.team.filesystem.ui
{
    /// <summary>Opens the help of the Pending Changes view; the host that shows the view hands it in.</summary>
    public interface IPendingChangesHelpProvider
    {
        /// <summary>
        /// Opens the help of the Pending Changes view; where it opens is up to the host that
        /// supplies this provider.
        /// </summary>
        void NavigateToHelp();
    }
}
