/*
 * Holds attribute name, item, type, project area, category and interval IDs, status and action
 * strings, identifier and value arrays, and two nullable flags.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetValues : IParameterWrapper {
		public String attributeName;
		public String itemId;
		public String typeId;
		public String projectAreaItemId;
		public String status;
		public String actionId;
		public String categoryItemId;
		public String intervalItemId;
		public String[] attributeIdentifiers;
		public String[] attributeValues;
        public Boolean? absoluteURIs;
        public Boolean? includeArchived;
	}
}
