/*
 * Builds a query condition asking for work items similar to the one with the given item id, as a
 * JSON object with a single itemId key built once in the constructor.
 */
using com.ibm.team.foundation.json;
namespace com.ibm.team.workitem.common.expression
{
    public class SimilarityExpression : Expression
    {
	    private readonly string workItem_ItemId;
	    
	    private JSONObject condition;
	
	    /// <summary>
	    /// Passes null as the item id.
	    /// </summary>
	    public SimilarityExpression() : this(null){}
	    
	    public SimilarityExpression(string workItem_ItemId)
	    {
		    this.workItem_ItemId = workItem_ItemId;
		    SetCondition();
	    }
	    
	    public string WorkItem_ItemId{get{return workItem_ItemId;}}
	
	    private void SetCondition()
	    {
		    condition = new JSONObject();
		    condition.Put(ITEM_ID, WorkItem_ItemId);
	    }
	

        public override JSONObject GetConditions()
        {
            return condition;
        }
    }
}
