/*
 * Holds itemIds and ids arrays, projectAreaItemId, and includeExpression and includeCount flags
 * that stay null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetQueries : IParameterWrapper{
		public String[] itemIds;
		public String[] ids;
		public Boolean? includeExpression;
		public Boolean? includeCount;
		public String projectAreaItemId;

	}
}
