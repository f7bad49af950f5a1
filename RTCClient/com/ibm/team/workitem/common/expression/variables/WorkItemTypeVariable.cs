/*
 * A variable with the id "typeCategory" whose argument is a type category string; it has no
 * display-name override, so the argument itself is shown.
 */
using System;

namespace com.ibm.team.workitem.common.expression.variables
{
    class WorkItemTypeVariable:AttributeVariable
    {
        public WorkItemTypeVariable()
        { }

        public const string VARIABLE_ID = "typeCategory";
        public WorkItemTypeVariable(string typeCategory)
        {
            // Null is rejected with ArgumentNullException naming the id as the parameter; the
            // parameterless constructor keeps the empty default.
            if (typeCategory == null)
            {
                throw new ArgumentNullException(VARIABLE_ID);
            }
            SetArguments(typeCategory);
        }
        
        public override string GetId()
        {
            return VARIABLE_ID;
        }
    }
}
