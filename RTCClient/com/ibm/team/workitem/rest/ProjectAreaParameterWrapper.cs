/*
 * Holds projectAreaItemId and an includeCount flag that stays null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ProjectAreaParameterWrapper : IParameterWrapper{
		public Boolean? includeCount;
		public String projectAreaItemId;

	}
}
