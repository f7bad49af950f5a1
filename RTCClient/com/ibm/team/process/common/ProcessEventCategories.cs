namespace com.ibm.team.process.common
{
    public class ProcessEventCategories
    {
        /// <summary>
        /// Holds seven of the nine categories below. MEMBERSHIP_CHANGED_EVENT_CATEGORY and
        /// PROCESS_ARCHIVE_CHANGE_EVENT_CATEGORY are not included. Using the constants above their
        /// declarations works because const values are resolved at compile time, not in field
        /// order. The array itself can be changed by any caller.
        /// </summary>
        public static string[] CHANGE_EVENT_CATEGORIES =
                    {CUSTOMIZATION_CHANGE_EVENT_CATEGORY,                    
                    SPECIFICATION_CHANGE_EVENT_CATEGORY,                
                    CURRENT_ITERATION_CHANGE_EVENT_CATEGORY, 
                    PROJECTAREA_CREATED_EVENT_CATEGORY,
                    PROJECTAREA_DELETED_EVENT_CATEGORY,
                    TEAMAREA_CREATED_EVENT_CATEGORY,
                    TEAMAREA_DELETED_EVENT_CATEGORY
                    };
        /**
    	 * This constant represents the event category for an event that indicates the customization (i.e. new properties
    	 * and templates of work items) of the Process has changed.
    	 */
        public const string CUSTOMIZATION_CHANGE_EVENT_CATEGORY = "com.ibm.team.process.service.processCustomizationChanged";

        /**
	    * This constant represents the event category for an event that indicates the specification of the Process has changed.
	    */
        public const string SPECIFICATION_CHANGE_EVENT_CATEGORY = "com.ibm.team.process.service.processSpecificationChanged";

        /**
	    * This constant represents the event category for an event that indicates the current iteration of the Process has changed.
	    */
	    public const string CURRENT_ITERATION_CHANGE_EVENT_CATEGORY = "com.ibm.team.process.service.currentIterationChanged";

        /**
     	* This constant represents the event category for an event that indicates a new project area on the Process has been created.
     	*/
	    public const string PROJECTAREA_CREATED_EVENT_CATEGORY = "com.ibm.team.process.service.projectAreaCreated";

        /**
     	* This constant represents the event category for an event that indicates a project area on the Process has been deleted.
     	*/
	    public const string PROJECTAREA_DELETED_EVENT_CATEGORY = "com.ibm.team.process.service.projectAreaDeleted";

        /**
     	* This constant represents the event category for an event that indicates a new team area on the Process has been created.
     	*/
	    public const string TEAMAREA_CREATED_EVENT_CATEGORY =
			"com.ibm.team.process.service.teamAreaCreated";
	
	    /**
    	 * This constant represents the event category for an event that indicates a team area on the Process has been deleted.  
    	 */
	    public const string TEAMAREA_DELETED_EVENT_CATEGORY =
			"com.ibm.team.process.service.teamAreaDeleted";
	/**
     * This constant represents the event category for an event that indicates membership
     * for a process area(team area or process area)
     */
	    public const string MEMBERSHIP_CHANGED_EVENT_CATEGORY =
			"com.ibm.team.process.service.membershipChanged";

	    /**
    	 * This constant represents the event category for an event that indicates when a process area
    	 * becomes archived
    	 */
	    public const string PROCESS_ARCHIVE_CHANGE_EVENT_CATEGORY =
			"com.ibm.team.process.service.processAreaArchivedChanged";

    }
}
