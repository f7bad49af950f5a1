/*
 * Combines child expressions under one AND or OR operator into a nested JSON condition. Children
 * are kept in a mutable list. GetConditions rebuilds the JSON on every call, sorts each child into
 * an attribute, similarity or term array by its runtime type, and recurses into nested terms.
 */
using com.ibm.team.foundation.json;
using com.ibm.team.workitem.common.resources;
using System.Collections.Generic;
namespace com.ibm.team.workitem.common.expression
{
    public class Term : Expression
{
	/// <summary>
	/// The operator defaults to AND.
	/// </summary>
	public Term() : this(Operator.AND)
    {
    }

    public Term(Operator termOperator)
		: this(termOperator,null){}
	
	public Term(Operator termOperator, List<Expression> expressions)
	{
		TermOperator = termOperator;
		if (expressions != null)
		    this.expressions.AddRange(expressions);
    }
	
	public Operator TermOperator{ get; set;}
	public List<Expression> Expressions{get{return expressions;}}
	private readonly List<Expression> expressions = new List<Expression>();
	
	public void AddExpression(Expression expression)
	{
		expressions.Add(expression);
	}
	
	public void RemoveExpression(Expression expression)
	{
		expressions.Remove(expression);
	}
	
	private JSONObject conditions;

    public override JSONObject GetConditions()
    {
        var atrributeExpConditions = new JSONArray();
        var similarityExpConditions = new JSONArray();
        var termExpConditions = new JSONArray();
        // The list is never null, so an empty term still yields three empty arrays plus the
        // operator.
        if (expressions != null && expressions.Count > 0)
        {
            foreach (var expression in expressions)
            {
                // Only these three child types are written; any other Expression subclass, such as
                // Statement, is left out of the output.
                if (expression is AttributeExpression)
                    atrributeExpConditions.Add(expression.GetConditions());
                if (expression is SimilarityExpression)
                    similarityExpConditions.Add(expression.GetConditions());
                if (expression is Term)
                    termExpConditions.Add(expression.GetConditions());
            }
        }
        conditions = new JSONObject();
        conditions.Put("attributeExpressions", atrributeExpConditions);
        conditions.Put("termExpressions", termExpConditions);
        conditions.Put("similarityExpressions", similarityExpConditions);
        // Any operator other than AND is written as "OR".
        conditions.Put(OPERATOR, (TermOperator == Operator.AND) ? "AND" : "OR");
        return conditions;
    }
}
}
