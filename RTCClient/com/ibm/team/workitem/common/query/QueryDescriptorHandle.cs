/*
 * Pairs a query item ID with a ProjectAreaWorkingCopy, the same two values GetEditQueryWebUrl
 * takes. Both are set once in the constructor, accepted without null checks and exposed read-only.
 */
using com.ibm.team.process.common;

namespace com.ibm.team.workitem.common.query {
	public class QueryDescriptorHandle {
		private readonly string queryItemId;
		private readonly ProjectAreaWorkingCopy projectArea;

		public string ItemId { get { return queryItemId; } }
		public ProjectAreaWorkingCopy ProjectArea { get { return projectArea; } }

		public QueryDescriptorHandle(string queryItemId, ProjectAreaWorkingCopy projectArea) {
			this.queryItemId = queryItemId;
			this.projectArea = projectArea;
		}
	}
}
