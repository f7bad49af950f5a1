/*
 * Holds paging ints that default to 0, token and JSON query strings, and an absoluteURIs flag. It
 * also holds orderAttributes alongside a nullable-Boolean orderDirections array.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsPostExecute : IParameterWrapper{
		public int startIndex;
		public int maxResults;
		public String token;
		public String jsonQuery;
		public String[] orderAttributes;
		public Boolean?[] orderDirections;
		public String projectAreaItemId;
        public Boolean? absoluteURIs;

	}
}
