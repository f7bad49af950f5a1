/*
 * Base for query expression nodes. It declares the JSON key names and literal strings shared by
 * the query builders, and the single abstract GetConditions that each subclass implements to
 * produce its JSON condition object.
 */
using com.ibm.team.foundation.json;

namespace com.ibm.team.workitem.common.expression
{
    public abstract class Expression
    {
	    public const string QUERY_NAME_ATTRIBUTE	    ="name";
	    public const string QUERY_TAGS_ATTRIBUTE	    ="tags";
	    public const string QUERY_DESCRIPTION_ATTRIBUTE ="description";
	    public const string QUERY_TYPE_ATTRIBUTE	    ="type";
	    public const string QUERY_ID_ATTRIBUTE	        ="id";
	    public const string QUERY		                ="query";
	    public const string SELECT		                ="select";
	    public const string WHERE		                ="where";
	    public const string AND_ELEMENT	                ="and";
	    public const string OR_ELEMENT	                ="or";
        public const string INTERNAL                    ="internal";
	    public const string CONDITION	                ="condition";
	    /// <summary>
	    /// Used by AttributeExpression and Term as the key for their operator entry.
	    /// </summary>
	    public const string OPERATOR	                ="operator";
	    public const string ATTRIBUTE	                ="attribute";
	    public const string VALUE		                ="value";
	    public const string VARIABLE	                ="variable";
        public const string SIMILAR_CONTENT             ="similarContent";
        public const string SIMILAR_ITEM                ="similarItem";
        public const string SUMMARY                     ="summary";
        /// <summary>
        /// Shares the value "desc" with DESCENDING_LITERAL; which meaning applies depends on the
        /// JSON position it is written to.
        /// </summary>
        public const string DESCRIPTION                 ="desc";
        /// <summary>
        /// Used by SimilarityExpression as the key for the item id of the work item to compare
        /// against.
        /// </summary>
        public const string ITEM_ID                     ="itemId";
	    public const string CONSTRUCTION	            ="construction";
	    public const string ORDER_BY		            ="orderBy";
	    public const string COLUMN		                ="column";
        /// <summary>
        /// Repeats the values of QUERY_TYPE_ATTRIBUTE and QUERY_NAME_ATTRIBUTE on the next line.
        /// </summary>
        public const string TYPE                        = "type";
        public const string NAME                        = "name";
        public const string IS_EXTENSION                = "isExtension";
        public const string URI                         = "uri";
        public const string CONTENT                     = "content";
        public const string ARGUMENTS                   = "arguments";
        public const string EJBQL                       = "ejbql";
        public const string STATEMENT                   = "statement";
        public const string PARAMETERS                  = "parameters";
        public const string DIRECTION                   = "direction";
        /// <summary>
        /// Boolean and sort-direction literals are plain strings, not JSON booleans.
        /// </summary>
        public const string TRUE_LITERAL                = "true";
        public const string FALSE_LITERAL               = "false";
        public const string ASCENDING_LITERAL           = "asc";
        public const string DESCENDING_LITERAL	        ="desc";

        /// <summary>
        /// AttributeExpression, SimilarityExpression and Statement build their result once in the
        /// constructor, while Term rebuilds its result on every call.
        /// </summary>
        public abstract JSONObject GetConditions();
    }
}
