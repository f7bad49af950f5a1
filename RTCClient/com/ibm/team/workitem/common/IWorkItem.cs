using System.Collections.Generic;

namespace com.ibm.team.workitem.common
{
    public class IWorkItem
{	
	/** 
	 * The property key of the <code>id</code> member of {@link IWorkItem}.
	 */
	public const string ID_PROPERTY = "id";
		
	/**
	 * The property key of the <code>workItemType</code> member of 
	 * {@link IWorkItem}.
	 */
	public const string TYPE_PROPERTY = "workItemType";
	
	/**
	 * The property key of the <code>projectArea</code> member of 
	 * {@link IWorkItem}.
	 */
	public const string PROJECT_AREA_PROPERTY = "projectArea";

	/**
	 * The property key of the <code>projectAreaList</code> member of 
	 * {@link IWorkItem}.
	 */
	public const string PROJECT_AREA_LIST_PROPERTY = "projectAreaList";
	
	/**
	 * The property key of the <code>summary</code> member of 
	 * {@link IWorkItem}.
	 */
	public const string SUMMARY_PROPERTY = "summary";

	/**
	 * The property key of the <code>customAttributes</code> member of 
	 * {@link IWorkItem}.
	 */
	public const string CUSTOM_ATTRIBUTES_PROPERTY = "customAttributes";
	
	/**
	 * The property key for the <code>internalState</code> member of {@link IWorkItem}.
	 */
	public const string STATE_PROPERTY = "internalState";
	
	/**
	 * The property key for the <code>action</code> member of {@link IWorkItem} 
	 * used in bulk edit.
	 */
	public const string STATE_BULKEDIT_PROPERTY = "action";
	
	/**
	 * The property key of the <code>creator</code> member of 
	 * {@link IWorkItem}.
	 */
	public const string CREATOR_PROPERTY = "creator";
	
	/**
	 * The property key for the <code>owner</code> member of {@link IWorkItem}.
	 */
	public const string OWNER_PROPERTY = "owner";
	
	/**
	 * The property key for the <code>severity</code> member of {@link IWorkItem}.
	 */
	public const string SEVERITY_PROPERTY = "internalSeverity";
	
	/**
	 * The property key for the <code>priority</code> member of {@link IWorkItem}.
	 */
	public const string PRIORITY_PROPERTY = "internalPriority";
	
	/**
	 * The property key for the <code>foundIn</code> member of {@link IWorkItem}.
	 */
	public const string FOUND_IN_PROPERTY = "foundIn";
	 
	/**
	 * The property key of the <code>description</code> member of 
	 * {@link IWorkItem}.
	 */
	public const string DESCRIPTION_PROPERTY = "description";

	/**
     * The property key for the <code>creationDate</code> member of {@link IWorkItem}.
     */
	public const string CREATION_DATE_PROPERTY = "creationDate";
	
    /**
     * The property key for the <code>resolution</code> member of {@link IWorkItem}.
     */
	public const string RESOLUTION_PROPERTY = "internalResolution";
	
	/**
     * The property key for the <code>dueDate</code> member of {@link IWorkItem}.
     */
	public const string DUE_DATE_PROPERTY = "dueDate";
	

	/**
     * The property key for the <code>duration</code> member of {@link IWorkItem}.
     * */
	public const string DURATION_PROPERTY = "duration";
	

    /**
     * The property key for the <code>category</code> member of {@link IWorkItem}.
     */
	public const string CATEGORY_PROPERTY = "category";
	
    /**
     * The property key for the <code>score</code> member of {@link IWorkItem}.
     */
	public const string SCORE_PROPERTY = "score";
	
    /**
     * The property key for the <code>stateGroup</code> member of {@link IWorkItem}.
     */
	public const string STATE_GROUP_PROPERTY = "stateGroup";
	
    /**
     * The property key for the <code>complexity</code> member of {@link IWorkItem}.
     */
	public const string COMPLEXITY_PROPERTY = "com.ibm.team.apt.attribute.complexity";
	
    /**
     * The property key for the <code>comments</code> member of {@link IWorkItem}.
     */
	public const string COMMENTS_PROPERTY = "internalComments";
	
    /**
     * The property key for the <code>target</code> member of {@link IWorkItem}.
     */
	public const string TARGET_PROPERTY = "target";
	
    /**
     * The property key for the <code>resolver</code> member of {@link IWorkItem}.
     */
	public const string RESOLVER_PROPERTY = "resolver";
	
    /**
     * The property key for the <code>resolutionDate</code> member of {@link IWorkItem}.
     */
	public const string RESOLUTION_DATE_PROPERTY = "resolutionDate";
	
    /**
     * The property key for the <code>tags</code> member of {@link IWorkItem}.
     */
	public const string TAGS_PROPERTY = "internalTags";
	
    /**
     * The property key for the <code>subscriptions</code> member of {@link IWorkItem}.
     */
	public const string SUBSCRIPTIONS_PROPERTY = "internalSubscriptions";
	
    /**
     * The property key for the <code>approvalDescriptors</code> member of {@link IWorkItem}.
     */
	public const string APPROVAL_DESCRIPTORS_PROPERTY = "internalApprovalsDescriptor";
	
    /**
     * The property key for the <code>approvals</code> member of {@link IWorkItem}.
     */
	public const string APPROVALS_PROPERTY = "internalApprovals";
	
    /**
     * The property key for the <code>correctedEstimate</code> member of {@link IWorkItem}.
     */
	public const string CORRECTED_ESTIMATE_PROPERTY = "correctedEstimate";
	
    /**
     * The property key for the <code>timeSpent</code> member of {@link IWorkItem}.
     */
	public const string TIME_SPENT_PROPERTY = "timeSpent";
	
    /**
     * The property key for the <code>startDate</code> member of {@link IWorkItem}.
     */
	public const string START_DATE_PROPERTY = "startDate";
	
    /**
     * The property key for the <code>itemId</code> member of {@link IWorkItem}.
     */
	public const string ITEM_ID_PROPERTY = "itemId";

    /**
     * The property key for the <code>modifiedBy</code> member of {@link IWorkItem}.
     */
	public const string MODIFIED_BY_PROPERTY = "modifiedBy";

    /**
     * The property key for the <code>modified</code> member of {@link IWorkItem}.
     */
	public const string MODIFIED_PROPERTY = "modified";

    /**
     * The property key for the <code>actionValues</code> member of {@link IWorkItem}.
     */
    public const string ACTION_VALUES = "actionValues";

	/**
     * The property key for the <code>teamArea</code> member of {@link IWorkItem}.
     */
    public const string TEAM_AREA = "teamArea";

	/**
     * The property key for the <code>deliverable</code> member of {@link IWorkItem}.
     */
    public const string DELIVERABLE_PROPERTY = "deliverable";

    /// <summary>
    /// Every key constant above is listed here except CUSTOM_ATTRIBUTES_PROPERTY, so
    /// IsKnownProperty("customAttributes") is false. A new key constant must also be added here, or
    /// IsKnownProperty will report it as unknown. Only IsKnownProperty reads this set.
    /// </summary>
    private static HashSet<string> KnownProperties = new HashSet<string>
    {
	    ID_PROPERTY,
	    TYPE_PROPERTY,
	    PROJECT_AREA_PROPERTY,
	    PROJECT_AREA_LIST_PROPERTY,
	    SUMMARY_PROPERTY,

	    STATE_PROPERTY,
	    STATE_BULKEDIT_PROPERTY,
	    CREATOR_PROPERTY,
	    OWNER_PROPERTY,
	    SEVERITY_PROPERTY,

	    PRIORITY_PROPERTY,
	    FOUND_IN_PROPERTY,
	    DESCRIPTION_PROPERTY,
	    CREATION_DATE_PROPERTY,
	    RESOLUTION_PROPERTY,

	    DUE_DATE_PROPERTY,
	    DURATION_PROPERTY,
	    CATEGORY_PROPERTY,
	    SCORE_PROPERTY,
	    STATE_GROUP_PROPERTY,

	    COMPLEXITY_PROPERTY,
	    COMMENTS_PROPERTY,
	    TARGET_PROPERTY,
	    RESOLVER_PROPERTY,
	    RESOLUTION_DATE_PROPERTY,

	    TAGS_PROPERTY,
	    SUBSCRIPTIONS_PROPERTY,
	    APPROVAL_DESCRIPTORS_PROPERTY,
	    APPROVALS_PROPERTY,
	    CORRECTED_ESTIMATE_PROPERTY,

	    TIME_SPENT_PROPERTY,
	    START_DATE_PROPERTY,
	    ITEM_ID_PROPERTY,
	    MODIFIED_BY_PROPERTY,
	    MODIFIED_PROPERTY,

        ACTION_VALUES,
        TEAM_AREA,
        DELIVERABLE_PROPERTY
    };

	/// <summary>
	/// The lookup is ordinal and case-sensitive: "ID" is not known, "id" is. A null argument
	/// returns false instead of throwing.
	/// </summary>
	public static bool IsKnownProperty(string property)
	{
		return KnownProperties.Contains(property);
	}
}
}
