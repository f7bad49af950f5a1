/*
 * Holds four string fields, projectAreaItemId, typeId, itemId and target, each null until
 * assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetEditorPresentation : IParameterWrapper{
		public String projectAreaItemId;
		public String typeId;
		public String itemId;
		public String target;

	}
}
