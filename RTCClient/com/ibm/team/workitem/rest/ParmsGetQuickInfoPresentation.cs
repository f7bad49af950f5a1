/*
 * Holds projectAreaItemId, configurationId and workItemTypeId strings, each null until assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetQuickInfoPresentation : IParameterWrapper{
		public String projectAreaItemId;
		public String configurationId;
		public String workItemTypeId;

	}
}
