/*
 * Represents one attribute condition of a work item query and turns it into JSON when it is
 * constructed. Every constructor funnels into the four-argument one, which stores the attribute
 * id, operator, values and variables and then builds a JSONObject with the keys attributeId,
 * operator, values and variables. GetConditions returns that cached object, so later edits to the
 * passed lists show through the properties but not in the JSON.
 */
using com.ibm.team.foundation.json;
using com.ibm.team.workitem.common.expression.variables;
using System.Collections.Generic;

namespace com.ibm.team.workitem.common.expression
{
    public class AttributeExpression : Expression
{
	readonly string attributeIdentifier;
	readonly string operation;
	readonly List<string> values;
	readonly List<AttributeVariable> variables;
	private JSONObject condition;
	
	public AttributeExpression(string attributeIdentifier, string operation) 
		: this(attributeIdentifier, operation, null, null) {}
	
	public AttributeExpression(string attributeIdentifier, string operation, List<string> values)
		: this(attributeIdentifier, operation, values, null){}
	
	public AttributeExpression(string attributeIdentifier, string operation, List<AttributeVariable> variables)
		: this(attributeIdentifier, operation, null, variables){}
	
	public AttributeExpression(string attributeIdentifier, string operation, List<string> values, List<AttributeVariable> variables) {
		this.attributeIdentifier = attributeIdentifier;
		this.operation = operation;
		this.values = values;
		this.variables = variables;
		// Must stay last, because it reads the fields through the properties.
		SetConditions();
	}
	
	public string AttributeId{get{ return attributeIdentifier;}}
	public string Operation{get{return operation;}}
	public List<string> Values{get{return values;}}
	public List<AttributeVariable> Variables{get{return variables;}}

    private void SetConditions()
    {
        var valueArray = new JSONArray();

        // A null list and an empty list both give an empty JSON array, so the values and variables
        // keys are always written.
        if (Values != null && Values.Count > 0)
        {
            foreach (string value in Values)
            {
                valueArray.Add(value);
            }
        }
        JSONArray variableArray = new JSONArray();

        if (Variables != null && Variables.Count > 0)
        {
            foreach (var variable in Variables)
            {
                // Each variable contributes an object holding its id and arguments.
                variableArray.Add(variable.AttributeVariableJSONObject);
            }
        }

        condition = new JSONObject();
        condition.Put("attributeId", AttributeId);
        // OPERATOR is the inherited key "operator".
        condition.Put(OPERATOR, Operation);
        condition.Put("values", valueArray);
        condition.Put("variables", variableArray);
    }

    public override JSONObject GetConditions()
    {
        return condition;
    }
}
}
