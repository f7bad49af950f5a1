/*
 * Holds paging, query, column, sort and filter fields for a result set. Strings and arrays default
 * to null, and the two nullable flags stay unset until assigned.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetResultSet : IParameterWrapper{
		/// <summary>
		/// Plain ints, so startIndex and maxResults read 0 when not set.
		/// </summary>
		public int startIndex;
		public int maxResults;
		public String token;
		public String jsonQuery;
		public String itemId;
		public String id;
		public String jsonExpression;
        public String jsonParameterValues;
        public String[] columnIdentifiers;
        public Boolean? includeItemIdColumn;
		public String[] sortColumns;
		public String[] sortDirections;
		public String filterAttribute;
		public String filterValue;
		public String projectAreaItemId;
        public Boolean? absoluteURIs;
	}
}
