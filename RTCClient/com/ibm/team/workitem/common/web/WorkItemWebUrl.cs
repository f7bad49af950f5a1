/*
 * Builds web Location objects for work item and query pages, creating a new one on each call and
 * keeping no state. Project pages become ProjectLocation values whose relative URI has the form
 * web/projects/<name>#action=<action>&<param>. Single items become ResourceLocation values of the
 * form resource/<namespace>/<type>/<id>. WebURL then joins the repository URI, trimmed of one
 * trailing slash, to that relative URI.
 */
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.process.common;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.web {
    /// <summary>
    /// Utility methods for creating WorkItem REST resources based on object instances.
    /// <para>
    /// These methods examine a particular object and create a REST resource identifier by
    /// ResourceLocation. If you already have a Location then you may directly create the web URL using
    /// WebURL.
    /// </para>
    /// <para>
    /// The methods create ResourceLocation instances when referencing objects by uuid, and
    /// ProjectLocation instances when referencing web user interfaces.
    /// </para>
    /// <para>
    /// Example usage:
    /// <para>
    /// <code>WorkItemWebUrl.GetViewWorkItemWebUrl(workItemID, repository).WebURL</code>
    /// </para>
    /// </para>
    /// </summary>
    public static class WorkItemWebUrl {
        public const string BASIC_AUTHENTICATION_TYPE = "Basic";

        public static readonly string FORWARD_SLASH = WorkItemCommonResources.FORWARD_SLASH;
        public static readonly string BACKWARD_SLASH = WorkItemCommonResources.BACKWARD_SLASH;
        public const string DEFAULT_WEB_URI = "https://tracker.example";

        /// <summary>
        /// Namespaces that go second in a ResourceLocation path: GetRunQueryWebUrl uses ITEM_OID_NS
        /// and GetViewWorkItemWebUrl uses ITEM_NAME_NS.
        /// </summary>
        public const string ITEM_NAME_NS = "itemName";
        public const string ITEM_PATH_NS = "itemPath";
        public const string ITEM_COL_NS = "itemCol";
        public const string ITEM_OID_NS = "itemOid";
        public const string VIRTUAL_NS = "virtual";
        public const string VIRTUAL_PATH_NS = "virtualPath";
        public const string VIRTUAL_COL_NS = "virtualCol";
        public const string CONTENT_NS = "content";

        public const string QUERY_TYPE_NAME = "com.ibm.team.workitem.query.QueryDescriptor";
        public const string WORK_ITEM_TYPE_NAME = "com.ibm.team.workitem.WorkItem";

        /// <summary>
        /// Action names written after #action= in ProjectLocation URIs.
        /// </summary>
        public const string VIEW_WORK_ITEM = "com.ibm.team.workitem.viewWorkItem";
        public const string NEW_WORK_ITEM = "com.ibm.team.workitem.newWorkItem";
        public const string NEW_QUERY = "com.ibm.team.workitem.newQuery";
        public const string EDIT_QUERY = "com.ibm.team.workitem.editQuery";

        /// <summary>
        /// Passes the project area's Parent as the repository and gets the name by casting DTO to
        /// ProcessAreaDTO, which throws InvalidCastException for any other DTO type. A null or
        /// empty timeStamp adds no parameter. With name Alpha and timeStamp 42 the result is
        /// web/projects/Alpha#action=com.ibm.team.workitem.newQuery&amp;tq=42.
        /// </summary>
        public static location.Location GetCreateQueryWebUrl(ProjectAreaWorkingCopy projectArea, string timeStamp) {
            string timestampString = null;
            if (!string.IsNullOrEmpty(timeStamp)) {
                timestampString = "tq=" + timeStamp;
            }

            return new ProjectLocation(projectArea.Parent, ((ProcessAreaDTO)projectArea.DTO).Name,
                    NEW_QUERY, timestampString == null ? null : new string[] { timestampString });
        }

        /// <summary>
        /// The id parameter is always added, so a null queryItemId still yields id= with an empty
        /// value. With id Q1 the URI ends #action=com.ibm.team.workitem.editQuery&amp;id=Q1.
        /// </summary>
        public static location.Location GetEditQueryWebUrl(string queryItemId, ProjectAreaWorkingCopy projectArea) {
            string parametersParam = "id=" + queryItemId;
            return new ProjectLocation(projectArea.Parent, ((ProcessAreaDTO)projectArea.DTO).Name,
                    EDIT_QUERY, new string[] { parametersParam });
        }

        /// <summary>
        /// With id Q1 the relative URI is
        /// resource/itemOid/com.ibm.team.workitem.query.QueryDescriptor/Q1, with no query string.
        /// </summary>
        public static location.Location GetRunQueryWebUrl(string queryItemId, ITeamRepository repository) {
            return new ResourceLocation(repository, ITEM_OID_NS, QUERY_TYPE_NAME, queryItemId, null);
        }


        public static location.Location GetCreateWorkItemWebUrl(ProjectAreaWorkingCopy projectArea) {
            return new ProjectLocation(projectArea.Parent, ((ProcessAreaDTO)projectArea.DTO).Name,
                    NEW_WORK_ITEM, null);
        }

        /// <summary>
        /// Writes the timestamp as ts=, where the query builder uses tq=, and always puts type=
        /// first. Type defect with timeStamp 42 gives
        /// #action=com.ibm.team.workitem.newWorkItem&amp;type=defect&amp;ts=42.
        /// </summary>
        public static location.Location GetCreateWorkItemWebUrl(ProjectAreaWorkingCopy projectArea, string typeId, string timeStamp) {
            string typeParam = "type=" + typeId;
            string timestampString = null;
            if (!string.IsNullOrEmpty(timeStamp)) {
                timestampString = "ts=" + timeStamp;
            }
            string[] parameters = (timestampString == null) ? new string[] { typeParam } : new string[] { typeParam, timestampString };
            return new ProjectLocation(projectArea.Parent, ((ProcessAreaDTO)projectArea.DTO).Name, NEW_WORK_ITEM, parameters);
        }

        /// <summary>
        /// Returns the concrete ResourceLocation type and addresses the work item by ID under
        /// itemName, e.g. resource/itemName/com.ibm.team.workitem.WorkItem/123.
        /// </summary>
        public static ResourceLocation GetViewWorkItemWebUrl(string workItemID, ITeamRepository repository) {
            return new ResourceLocation(repository, ITEM_NAME_NS, WORK_ITEM_TYPE_NAME, workItemID, null);
        }
    }
}
