/*
 * A variable with the id "currentUser" and a localised display name; its argument handling is
 * inherited unchanged from AttributeVariable.
 */
using com.ibm.team.workitem.common.resources;
namespace com.ibm.team.workitem.common.expression.variables
{
    public class CurrentUserVariable : AttributeVariable
   {
       public const string VARIABLE_ID = "currentUser";
	
	    public override string GetId()
	    {
		    return VARIABLE_ID;
	    }
	
	    public override string GetDisplayName()
	    {
		    return WorkItemCommonResources.CurrentUserVariable_CURRENT_USER;
	    }
    }
}
