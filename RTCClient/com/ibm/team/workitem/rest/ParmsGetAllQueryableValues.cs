/*
 * Holds project area and attribute ID strings plus an includeArchived flag that stays null until
 * set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetAllQueryableValues : IParameterWrapper{
		public String projectAreaItemId;
		public String attributeId;
		public Boolean? includeArchived;
	}
}
