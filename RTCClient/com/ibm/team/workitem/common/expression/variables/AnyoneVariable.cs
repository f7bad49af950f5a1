/*
 * A variable with the fixed id "anyone", shown under a localised display name; argument handling
 * is inherited from AttributeVariable.
 */
using com.ibm.team.workitem.common.resources;
namespace com.ibm.team.workitem.common.expression.variables
{
    public class AnyoneVariable : AttributeVariable
{
    public const string VARIABLE_ID = "anyone";

	public override string GetId()
	{
		return VARIABLE_ID;
	}
	
	public override string GetDisplayName()
	{
		return WorkItemCommonResources.AnyoneVariable_ANYONE;
	}
}
}
