/*
 * Holds the itemIds, attributeIdentifiers and attributeValues arrays, plus an absoluteURIs flag
 * that stays null unless set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsBulkUpdate : IParameterWrapper {
		public string[] itemIds;
		public String[] attributeIdentifiers;
		public String[] attributeValues;
        public Boolean? absoluteURIs;
	}
}
