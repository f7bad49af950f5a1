/*
 * Holds projectAreaItemId and queryType strings plus an includeChildren flag that stays null until
 * set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParametersGetAttributeTree : IParameterWrapper{
		public String projectAreaItemId;
		public String queryType;
		public Boolean? includeChildren;

	}
}
