namespace com.ibm.team.scm.workitem.data
{
    /// <summary>The work item options of one deliver.</summary>
    public class DeliverWorkItemPreferences
    {
        /// <summary>Ask for the work items to associate with the delivered change sets.</summary>
        public readonly bool AskForWorkItems;

        public DeliverWorkItemPreferences(bool askForWorkItems)
        {
            AskForWorkItems = askForWorkItems;
        }
    }
}
