/*
 * A variable with the id "parameterVariable" that, unlike the base, stores a parameter name; its
 * display name falls back to the argument string.
 */
namespace com.ibm.team.workitem.common.expression.variables
{
    public class ParameterVariable : AttributeVariable
{
	public const string VARIABLE_ID = "parameterVariable";
	private string parameterName;
	
	public override string GetId()
	{
		return VARIABLE_ID;
	}

    public override void SetParameterName(string name)
    {
        this.parameterName=name;
    }

    public override string GetParameterName()
    {
        return parameterName;
    }
}
}
