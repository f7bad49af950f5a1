/*
 * Holds item, project area, draft, category and type IDs and an attributes name array. It also
 * holds five nullable include and absoluteURIs flags that stay null until set.
 */
using System;
using System.Web;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.workitem.rest
{
	public class ParmsGetWorkItem2 : IParameterWrapper{
		public String itemId;
		public String id;
		public String projectAreaItemId;
		public String draftId;
		public String categoryItemId;
		public String typeId;
		public String[] attributes;
		public Boolean? includeAttributes;
		public Boolean? includeLinks;
		public Boolean? includeApprovals;
		public Boolean? includeHistory;
		public Boolean? absoluteURIs;
	}
}
