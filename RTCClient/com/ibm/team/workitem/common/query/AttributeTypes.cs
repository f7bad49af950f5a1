/*
 * Defines string identifiers for work item attribute types as constants and gathers twelve of them
 * in CUSTOM_ATTRIBUTE_TYPES: the string, HTML, number, boolean, timestamp, tags and duration
 * types.
 */
using System.Collections.Generic;

 namespace com.ibm.team.workitem.common.query {
	public class AttributeTypes {
		public const string SMALL_STRING = "smallString";
		public const string MEDIUM_STRING = "mediumString";
		/// <summary>
		/// The large variants use the bare values string and html, while the small and medium ones
		/// carry a size prefix.
		/// </summary>
		public const string LARGE_STRING = "string";
		public const string MEDIUM_HTML = "mediumHtml";
		public const string LARGE_HTML = "html";
		public const string TIMESTAMP = "timestamp";
		public const string PROJECT_AREA = "projectArea";
		public const string TEAM_AREA = "teamArea";
		public const string PROCESS_AREA = "processArea";
		public const string CATEGORY = "category";
		public const string PRIORITY = "priority";
		/// <summary>
		/// Named ITERATION, but its value is interval.
		/// </summary>
		public const string ITERATION = "interval";
		public const string CONTRIBUTOR = "contributor";
		public const string INTEGER = "integer";
		public const string FLOAT = "float";
		public const string DECIMAL = "decimal";
		public const string SEVERITY = "severity";
		public const string DELIVERABLE = "deliverable";
		public const string LONG = "long";
		public const string BOOLEAN = "boolean";
		public const string COMMENTS = "comments";
		public const string SUBSCRIPTIONS = "subscriptions";
		public const string APPROVAL_DESCRIPTORS = "approvalDescriptors";
		public const string APPROVALS = "approvals";
		public const string WORK_ITEM = "workItem";
		public const string TAG = "tag";
		public const string TYPE = "type";
		public const string CUSTOM_ATTRIBUTE = "customAttribute";
		public const string APPROVAL_STATE = "approvalState";
		public const string APPROVAL_TYPE = "approvalType";
		public const string DURATION = "duration";
		public const string CONTENT = "content";
		public const string FILE_SIZE = "fileSize";
		public const string REFERENCE = "reference";
		/// <summary>
		/// TAGS (tags) and TAG (tag) are distinct values, and only TAGS appears in
		/// CUSTOM_ATTRIBUTE_TYPES.
		/// </summary>
		public const string TAGS = "tags";
		/// <summary>
		/// Each list type appends List to a base name, e.g. workItemList for workItem.
		/// </summary>
		public const string WORK_ITEM_LIST = "workItemList";
		public const string CONTRIBUTOR_LIST = "contributorList";
		public const string PROCESS_AREA_LIST = "processAreaList";
		public const string PROJECT_AREA_LIST = "projectAreaList";
		public const string TEAM_AREA_LIST = "teamAreaList";

		/// <summary>
		/// Twelve entries, leaving out FLOAT, CONTRIBUTOR and every reference or list type.
		/// readonly fixes only the field's reference, so the single list instance is shared by all
		/// code that reads it.
		/// </summary>
		public static readonly List<string> CUSTOM_ATTRIBUTE_TYPES = new List<string> {
			SMALL_STRING, MEDIUM_STRING, LARGE_STRING, MEDIUM_HTML, LARGE_HTML,
			INTEGER, LONG, DECIMAL, BOOLEAN, TIMESTAMP, TAGS, DURATION
		};
	}
}
