/*
 * A variable with the id "state" that selects one of four status groups. The group is kept as an
 * enum and mapped both to the argument string written into queries and to a localised display
 * name. It can be set from an integer code, from an argument string or directly, and unrecognised
 * input of either kind falls back to the open-or-in-progress group.
 */
using System;
using com.ibm.team.workitem.common.resources;
using System.Collections.Generic;

namespace com.ibm.team.workitem.common.expression.variables
{
    public class StatusVariable : AttributeVariable
    {
	public const string VARIABLE_ID = "state";
	
	public const string GROUP_OPEN_ARGUMENT="open";
	public const string GROUP_OPEN_OR_IN_PROGRESS_ARGUMENT="open or in progress";
	public const string GROUP_CLOSED_ARGUMENT="closed";
	/// <summary>
	/// This exact text is what GetGroup(string) matches and GetArguments emits for the in-progress
	/// group.
	/// </summary>
	public const string GROUP_IN_PROGRESS_ARGUMENT="progess";

	readonly static Dictionary<Group, string> groupArgumentsMap = new Dictionary<Group, string>()
		{
			{Group.GROUP_OPEN, GROUP_OPEN_ARGUMENT},
			{Group.GROUP_OPEN_OR_IN_PROGRESS,GROUP_OPEN_OR_IN_PROGRESS_ARGUMENT},
			{Group.GROUP_CLOSED, GROUP_CLOSED_ARGUMENT},
			{Group.GROUP_IN_PROGRESS, GROUP_IN_PROGRESS_ARGUMENT}
		};
	
	readonly static Dictionary<Group, string> groupDisplayNameMap = new Dictionary<Group, string>()
		{
			{Group.GROUP_OPEN, WorkItemCommonResources.StatusVariable_OPEN},
			{Group.GROUP_OPEN_OR_IN_PROGRESS,WorkItemCommonResources.StatusVariable_OPEN_OR_IN_PROGRESS},
			{Group.GROUP_CLOSED, WorkItemCommonResources.StatusVariable_COMPLETE},
			{Group.GROUP_IN_PROGRESS, WorkItemCommonResources.StatusVariable_IN_PROGRESS}
		};
		
	private Group statusGroup;

	/// <summary>
	/// Leaves statusGroup at the enum's default value until SetArguments is called.
	/// </summary>
	public StatusVariable() {}

	public StatusVariable(int groupIdentifier) : this(GetGroup(groupIdentifier)) { }
		
    /**
     * Create a status variable
     * @param groupIdentifier
     */
 
	public StatusVariable(string groupIdentifier) : this(GetGroup(groupIdentifier)) {}
    /**
     * Create a status variable
     * @param statusGroup
     */
	public StatusVariable(Group statusGroup)
	{
		this.statusGroup=statusGroup;
	}

    public override string GetId()
	{
		return VARIABLE_ID;
	}
	
	public override string GetArguments()
	{
		return groupArgumentsMap[statusGroup];
	}
	
	public override string GetDisplayName()
	{
	    return groupDisplayNameMap[statusGroup];
    }
	
	public override void SetArguments(string arg)
	{
		// Unlike RelativeDateVariable, unrecognised text does not throw; it becomes
		// open-or-in-progress.
		this.statusGroup=GetGroup(arg);
	}
	

	private static Group GetGroup(int groupIdentifier)
	{		
		// Codes: 0 is open, 2 is closed, 3 is in progress; any other value, including 1, means
		// open or in progress.
		switch(groupIdentifier)
		{
			case 0:
				return Group.GROUP_OPEN;
				case 2:
					return Group.GROUP_CLOSED;
					case 3:
						return Group.GROUP_IN_PROGRESS;
						default:
							return Group.GROUP_OPEN_OR_IN_PROGRESS;
		}
	}
	
	private static Group GetGroup(string groupIdentifier)
	{
        // An exact, case-sensitive match; "closed" gives GROUP_CLOSED, while "Closed" or null
        // falls back.
        if (groupArgumentsMap.ContainsValue(groupIdentifier))
        {
            foreach (KeyValuePair<Group, string> entry in groupArgumentsMap)
            {
                if (entry.Value.Equals(groupIdentifier))
                    return entry.Key;
            }
        }
		return Group.GROUP_OPEN_OR_IN_PROGRESS;
	}
}
}
