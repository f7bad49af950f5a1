/*
 * Holds projectAreaItemId, a filter string and an iconsOnly flag that stays null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetAttributes : IParameterWrapper{
		public String projectAreaItemId;
		public String filter;
		public Boolean? iconsOnly;

	}
}
