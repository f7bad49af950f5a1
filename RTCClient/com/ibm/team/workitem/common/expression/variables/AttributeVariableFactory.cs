/*
 * A singleton that maps a variable id string to a new instance of the matching AttributeVariable
 * subclass; each call returns a fresh object in its default state.
 */
namespace com.ibm.team.workitem.common.expression.variables
{
    public class AttributeVariableFactory
{
	private static readonly AttributeVariableFactory instance;

	static AttributeVariableFactory()
	{
		instance = new AttributeVariableFactory();
	}
	
	private AttributeVariableFactory(){}
	
	public static AttributeVariableFactory DefaultInstance
	{	
		get{return instance;}
	}
	
	public AttributeVariable GetVariable(string id)
	{
		switch (id)
		{
		    // Each label equals the matching class's VARIABLE_ID, so an id read back from GetId
		    // recreates the same variable type.
		    case "currentUser":
		        return new CurrentUserVariable();
		    case "now":
		        return new RelativeDateVariable();
		    case "state":
		        return new StatusVariable();
		    case "my categories":
                return new MyCategoriesVariable();
            case "current milestone":
		        return new CurrentMilestoneVariable();
            case "typeCategory":
                return new WorkItemTypeVariable();
		    case "anyone":
		        return new AnyoneVariable();
		    case "parameterVariable":
		        return new ParameterVariable();
            // Unknown ids, including null, give null, so callers must check the result.
            default:
		        return null;
		}
	}
}
}
