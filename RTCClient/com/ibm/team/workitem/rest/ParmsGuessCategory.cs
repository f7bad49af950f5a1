/*
 * Holds projectAreaItemId, workItemId, itemSummary and itemContent strings, each null until
 * assigned.
 */
using System;
using System.Web;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGuessCategory : IParameterWrapper {
		public String projectAreaItemId;
		public String workItemId;
		public String itemSummary;
		public String itemContent;
	}
}
