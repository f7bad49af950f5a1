/*
 * Holds single itemId and id strings, projectAreaItemId, and includeExpression and includeCount
 * flags that stay null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest {
	public class ParmsGetQuery : IParameterWrapper {
		public String itemId;
		public String id;
		public Boolean? includeExpression;
		public Boolean? includeCount;
		public String projectAreaItemId;

	}
}
