/*
 * Holds query, attribute and project area IDs, a JSON parameter-values string, and includeCount
 * and absoluteURIs flags that stay null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetHistogram : IParameterWrapper {
		public String queryItemId;
		public String attributeId;
		public Boolean? includeCount;
		public String projectAreaItemId;
        public String jsonParameterValues;
        public Boolean? absoluteURIs;

	}
}
