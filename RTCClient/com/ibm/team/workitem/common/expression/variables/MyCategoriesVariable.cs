/*
 * An internal variable with the id "my categories" and a localised display name, created by
 * AttributeVariableFactory; argument storage is inherited.
 */
using com.ibm.team.workitem.common.resources;
namespace com.ibm.team.workitem.common.expression.variables
{
    internal class MyCategoriesVariable : AttributeVariable
   {
        public const string VARIABLE_ID = "my categories";

        public override string GetId()
        {
            return VARIABLE_ID;
        }
    
        public override string GetDisplayName()
        {
            return WorkItemCommonResources.MyCategoriesVariable_MY_CATEGORIES;
        }
   }
}
