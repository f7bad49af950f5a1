/*
 * Holds ID strings, an ids array and four nullable flags. newWorkItem is a string rather than a
 * bool, and each flag stays null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetAllValues : IParameterWrapper{
		public String itemId;
		public String newWorkItem;
		public String projectAreaItemId;
		public String categoryItemId;
		public String intervalItemId;
		public String[] ids;
		public String workflowActionId;
		public String resolutionId;
		public String typeId;
		public Boolean? ignoreDependencies;
		public Boolean? absoluteURIs;
        public Boolean? includeArchived;
		public Boolean? ignoreScriptBasedAttributeAdvisors;

	}
}
