namespace com.ibm.team.scm.workitem
{
    /// <summary>The deliver options the file menus set from the shell preferences before a deliver.</summary>
    public sealed class DeliverScmPrefs
    {
        public static readonly DeliverScmPrefs DefaultInstance = new DeliverScmPrefs();

        /// <summary>Ask before delivering more than the selected files.</summary>
        public bool WarnForExtraFiles { get; set; }
    }

    /// <summary>The work item options the file menus set from the shell preferences before a deliver.</summary>
    public sealed class DeliverWorkItemPrefs
    {
        public static readonly DeliverWorkItemPrefs DefaultInstance = new DeliverWorkItemPrefs();

        /// <summary>Ask for the work items to associate with the delivered change sets.</summary>
        public bool AskForWorkItems { get; set; }
    }
}
