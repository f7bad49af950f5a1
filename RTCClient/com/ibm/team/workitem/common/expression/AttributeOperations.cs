namespace com.ibm.team.workitem.common.expression
{
    /// <summary>
    /// Operator strings passed as AttributeExpression's operation and written verbatim under the
    /// "operator" key. They are compared as text, so the exact wording, including spaces such as
    /// "is not" or "does not match", is the contract. "containing"/"not containing" and
    /// "contains"/"does not contain" are distinct strings; the docs tie the second pair to string
    /// attributes. The dotted ids ("teamarea.equals", "link.exists") use a different naming style
    /// from the worded operators.
    /// </summary>
    public class AttributeOperations
	{
		/** approval expressions */
		/** Rejected expression operator, argument must be a user */
		public const string OPERATOR_APP_REJECTED = "rejected by";
		
		/** Approved expression operator, argument must be a user*/
		public const string OPERATOR_APP_APPROVED = "approved by";

		/** Pending expression operator, argument must be a user */
		public const string OPERATOR_APP_PENDING = "pending by";

		/** Involve expression operator, argument must be a user */
		public const string OPERATOR_APP_INVOLVE = "involve";
				
		/** Exist Attribute expression operator */
		public const string OPERATOR_EXISTS = "exists";
		
		/** Not exist Attribute expression operator */
		public const string OPERATOR_NOT_EXISTS = "not exists";
		
		/** Contains Attribute expression operator */
		public const string OPERATOR_CONTAINING = "containing";
		
		/** Not Contains Attribute expression operator */
		public const string OPERATOR_NOT_CONTAINING = "not containing";
		
		/** Authored by expression operator, argument must be a user*/
		public const string OPERATOR_AUTHORED_BY = "authored by";
		
		/** Role expression operator */
		public const string OPERATOR_PART_OF = "is part of";

		/** Not Role expression operator */
		public const string OPERATOR_NOT_PART_OF = "is not part of";
		
		/** In Subtree expression operator */
		public const string OPERATOR_IN_SUBTREE = "in subtree";
		
		/** Not In SubTree expression operator */
		public const string OPERATOR_NOT_IN_SUBTREE = "not in subtree";
		
		/** TimeInterval expression operator */
		public const string OPERATOR_SM_OR_EQ = "smaller or equals";
		
		/** TimeInterval expression operator */
		public const string OPERATOR_GT_OR_EQ = "greater or equals";
		
		/** BeforeDate expression operator */
		public const string OPERATOR_BEFORE = "before";
			
		/** AfterDate expression operator */
		public const string OPERATOR_AFTER = "after";

		/** Equals expression operator */
		public const string OPERATOR_EQUALS = "is";
		
		/** Not Equals expression operator */
		public const string OPERATOR_NOT_EQUALS = "is not";
		
		/** MATCHES operator*/
		public const string OPERATOR_MATCHES = "matches";
		
		/** NOT MATCHES operator*/
		public const string OPERATOR_NOT_MATCHES = "does not match";
		
		/** Startswith expression operator, applies for string attributes */
		public const string OPERATOR_STARTS_WITH = "starts with";
		
		/** Endswith expression operator, applies for string attributes */
		public const string OPERATOR_ENDS_WITH = "ends with";
		
		/** Contains expression operator, applies for string attributes */
		public const string OPERATOR_CONTAINS = "contains";
		
		/** Not contains expression operator, applies for string attributes */
		public const string OPERATOR_NOT_CONTAINS = "does not contain";
		

		/** TeamArea Equals expression operator */
		public const string OPERATOR_TA_EQUALS = "teamarea.equals";
		
		/** TeamArea Not Equals expression operator */
		public const string OPERATOR_TA_NOT_EQUALS = "teamarea.not.equals";
		
		/** link Exists expression operator */
		public const string OPERATOR_LINK_EXISTS = "link.exists";
		
		/** Link Not Exists expression operator */
		public const string OPERATOR_LINK_NOT_EXISTS = "link.not.exists";
    }
}
