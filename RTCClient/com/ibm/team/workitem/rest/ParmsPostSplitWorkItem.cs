/*
 * Holds item, state, id, project area and new owner strings plus an absoluteURIs flag that stays
 * null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsPostSplitWorkItem : IParameterWrapper {
		public String itemId;
		public String stateId;
		public String id;
		public String projectAreaItemId;
		public String newOwnerId;
        public Boolean? absoluteURIs;
	}
}
