/*
 * Holds owner and project area ID strings plus an includeCount flag that stays null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetQueriesForOwner : IParameterWrapper{
		public String ownerItemId;
		public Boolean? includeCount;
		public String projectAreaItemId;

	}
}
