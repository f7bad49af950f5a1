/*
 * Holds project area and template IDs plus attributeIds and values string arrays, all null until
 * assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsInstantiateWorkItemTemplate : IParameterWrapper{
		public String projectAreaItemId;
		public String templateId;
		public String[] attributeIds;
		public String[] values;

	}
}
