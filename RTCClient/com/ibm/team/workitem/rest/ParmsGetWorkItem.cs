/*
 * Holds itemId, id, newWorkItem, projectAreaItemId and typeId strings plus an absoluteURIs flag
 * that stays null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest {
	public class ParmsGetWorkItem : IParameterWrapper{
		public String itemId;
		public String id;
		public string newWorkItem;
		public String projectAreaItemId;
		public String typeId;
		public Boolean? absoluteURIs;
	}
}
