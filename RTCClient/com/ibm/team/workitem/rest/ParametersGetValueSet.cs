/*
 * Holds seven ID strings, a filter string and two string arrays, attributeIdentifiers and
 * attributeValues, all null until assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParametersGetValueSet : IParameterWrapper {
		public String attributeId;
		public String itemId;
		public String typeId;
		public String id;
		public String projectAreaItemId;
		public String categoryItemId;
		public String intervalItemId;
		public String[] attributeIdentifiers;
		public String[] attributeValues;
		public String filter;

	}
}
