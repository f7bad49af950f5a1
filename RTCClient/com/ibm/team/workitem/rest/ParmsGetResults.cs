/*
 * Holds paging, scope, owner, status, ID, full-text and ordering fields, with four fixed status
 * strings as constants.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetResults : IParameterWrapper {
		/// <summary>
		/// The status field is a free string, so nothing in this class limits it to these four
		/// values.
		/// </summary>
		public const string STATUS_OPEN = "open";
		public const string STATUS_PROGRESS = "progress";
		public const string STATUS_INCOMPLETE = "incomplete";
		public const string STATUS_CLOSED = "closed";

		public int startIndex;
		public int maxResults;
		public String queryItemId;
		public String projectAreaItemId;
		public String categoryItemId;
		public String ownerItemId;
		public String owner;
		public String status;
		/// <summary>
		/// An array of nullable ints, so single entries may be null.
		/// </summary>
		public int?[] id;
		public String fullText;
		public String orderBy;
		public String orderDirection;
		public Boolean? scopeToProject;
        public Boolean? absoluteURIs;
	}
}
