/*
 * Holds an ordered, mutable list of column identifiers for the select part of a query; duplicates
 * are kept, and RemoveColumn drops only the first match.
 */
using System.Collections.Generic;

namespace com.ibm.team.workitem.common.expression
{
    public class SelectClause
    {
	    private readonly List<string> columns;
	
	    public SelectClause()
	    {
		    this.columns = new List<string>();
	    }
	
	    /// <summary>
	    /// Returns the live list, so callers can change it directly.
	    /// </summary>
	    public List<string> Columns
	    {
		    get { return this.columns; }
	    }
	
	    public bool HasColumns()
	    {
		    return this.columns.Count>0;
	    }
	
	    public void AddColumn(string identifier)
	    {
		    this.columns.Add(identifier);   
	    }
	
	    public void RemoveColumn(string identifier)
	    {
		    this.columns.Remove(identifier);
	    }
    }
}
