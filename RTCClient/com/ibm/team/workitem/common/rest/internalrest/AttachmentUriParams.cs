/*
 * Holds public projectId and category string fields as an IParameterWrapper.
 */
using System;
using System.Web;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.common.rest.internalrest
{
	public class AttachmentUriParams : IParameterWrapper
	{
		public String projectId;
		public String category;

	}
}
