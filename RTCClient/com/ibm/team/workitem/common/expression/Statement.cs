/*
 * Wraps a non-statement expression together with a select clause and optional sort criteria, and
 * takes its JSON conditions from the wrapped expression at construction time. Putting a Statement
 * inside another Statement is rejected with ArgumentException.
 */
using System;
using com.ibm.team.foundation.json;
using com.ibm.team.workitem.common.resources;
using System.Collections.Generic;
namespace com.ibm.team.workitem.common.expression
{
    public class Statement : Expression
    {
	    private readonly Expression expression;
	    private readonly SelectClause selectClause;
	    private readonly List<SortCriteria> sortCriteria;
	
	    private JSONObject conditions;
	
	    public Expression Expression
	    {
		    get { return expression;}
	    }
	
	    public SelectClause SelectClause
	    {
		    get { return selectClause;}
	    }
	
	    public List<SortCriteria> SortCriteria
	    {
		    get { return sortCriteria;}
	    }
	
	    public Statement(Expression expression ,SelectClause selectClause)
		    : this(expression,selectClause,null){}
	
	    public Statement(Expression expression , SelectClause selectClause, List<SortCriteria> sortCriteria)
	    {
		    // Checked before any field is set, so a nested Statement never yields a partly built
		    // object.
		    if(expression is Statement)
		    {
			    throw new ArgumentException(WorkItemCommonResources.ExpressionShouldNotBeAnInstanceOfStatement,"expression");
		    }
		    this.expression = expression;
		    this.selectClause = selectClause;
		    // A null list becomes an empty one, so HasSortCriteria can count it without a null
		    // check.
		    this.sortCriteria = sortCriteria??new List<SortCriteria>();
		    SetConditions();
	    }

	    public bool HasSortCriteria()
	    {
		    return (sortCriteria.Count>0);
	    }
	    
	    public override JSONObject GetConditions()
	    {
		    return conditions;
	    }
	
	    private void SetConditions()
	    {
		    if(this.expression is Statement)
		    {
			    throw new ArgumentException(WorkItemCommonResources.ExpressionShouldNotBeAnInstanceOfStatement);
		    }
		    // Captured once; children added to a wrapped Term afterwards do not appear in these
		    // conditions.
		    this.conditions = this.expression.GetConditions();
	    }
    }
}
