/*
 * Holds itemId and stateId strings plus the targetLinkItemIds and targetLinkTypes string arrays.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetHasWorkItemChanged : IParameterWrapper{
		public String itemId;
		public string stateId;
		public String[] targetLinkItemIds;
		public String[] targetLinkTypes;

	}
}
