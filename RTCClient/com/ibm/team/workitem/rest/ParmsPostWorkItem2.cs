/*
 * Holds item, state and project area IDs, a move flag and an action string. It also holds string
 * arrays for attributes, links, approvals and extra save parameters, and two nullable flags.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsPostWorkItem2 : IParameterWrapper {
		public String itemId;
		public String stateId;
		public String id;
		public String projectAreaItemId;
		public Boolean? move;
		public String action;
		public String[] attributeIdentifiers;
		public String[] attributeValues;
		public String[] updateLinks;
		public String[] updateApprovals;
		public String[] additionalSaveParameters;
        public Boolean? absoluteURIs;
        public Boolean? sanitizeHTML;
	}
}
