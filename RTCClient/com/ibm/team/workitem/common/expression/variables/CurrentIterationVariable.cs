/*
 * A variable with the id "current milestone", shown under a localised current-iteration name; its
 * argument stays the base class's empty default.
 */
using com.ibm.team.workitem.common.resources;
namespace com.ibm.team.workitem.common.expression.variables
{
    public class CurrentMilestoneVariable : AttributeVariable
{
    public const string VARIABLE_ID = "current milestone";

    public override string GetId()
    {
        return VARIABLE_ID;
    }
    
    public override string GetDisplayName()
    {
        return WorkItemCommonResources.CurrentMilestoneVariable_CURRENT_ITERATION;
    }
}
}
