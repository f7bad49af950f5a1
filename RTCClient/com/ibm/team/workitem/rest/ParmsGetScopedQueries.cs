/*
 * Holds project area and scope item IDs, a nullable int scope and three nullable flags, each null
 * until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetScopedQueries : IParameterWrapper{
		public String projectAreaItemId;
		public int? scope;
		public String scopeItemId;
		public Boolean? includeCount;
		public Boolean? includeParentScopes;
		public Boolean? suppressCrossRepoQueries;
	}
}
