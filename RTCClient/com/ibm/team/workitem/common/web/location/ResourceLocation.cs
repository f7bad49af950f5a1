using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.common.web.location {
    /// <summary>
    /// A ResourceLocation represents the web location of WorkItem REST resources for a particular item.
    /// The RelativeURI consists of three elements:
    /// 1) The namespace for the item
    /// 2) The type name of the item, often "WorkItem"
    /// 3) The item id property value, often a UUID
    /// And also provides features to support the options to these REST resources.
    /// </summary>
    public class ResourceLocation : Location {
        public const string SLASH = "/";
        public const string RESOURCE_NS = "resource";
        private readonly string itemNS;
        private readonly string itemTypeName;
        private readonly string itemIdPropertyValue;
        private readonly string query;
        private readonly string relativeURI;

        /// <summary>
        /// Creates a new ResourceLocation instance based on a particular item namespace,
        /// type name and item id property value.
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="itemNS">the item namespace</param>
        /// <param name="itemTypeName">the type name</param>
        /// <param name="itemIdPropertyValue">the item id property value</param>
        /// <param name="query">an optional query string (without the '?')</param>
        public ResourceLocation(ITeamRepository repository, string itemNS, string itemTypeName, string itemIdPropertyValue, string query)
            : base(repository) {
            // Fields must be assigned before GetRelativeURI, which reads them through the
            // properties.
            this.itemNS = itemNS;
            this.itemTypeName = itemTypeName;
            this.itemIdPropertyValue = itemIdPropertyValue;
            this.query = query;
            this.relativeURI = GetRelativeURI();
        }

        /// <returns>The item namespace</returns>
        public string ItemNS { get { return itemNS; } }

        /// <returns>The item type name</returns>
        public string ItemTypeName { get { return itemTypeName; } }

        /// <returns>The item id property value, often a UUID</returns>
        public string ItemIdPropertyValue { get { return itemIdPropertyValue; } }

        /// <returns>A query string</returns>
        public string Query {
            get {
                // Null is reported as empty, so a null query and "" are treated alike.
                return query ?? string.Empty;
            }
        }

        public override string RelativeURI { get { return relativeURI; } }

        protected override bool UseResourceName { get { return true; } }

        private string GetRelativeURI() {
            // Segments are concatenated as given, without escaping, so callers must supply
            // URI-ready values. A null segment becomes empty, e.g. "resource/itemName/T/".
            // Example: resource/itemName/com.ibm.team.workitem.WorkItem/42.
            string relativeURI = RESOURCE_NS + SLASH + ItemNS + SLASH + ItemTypeName + SLASH + ItemIdPropertyValue;

            // * if we have query options add them to the RelativeURI.
            if (!string.IsNullOrEmpty(Query)) {
                // The query is expected without its leading "?". Example: "a=1" gives
                // ".../42?a=1".
                relativeURI = relativeURI + "?" + Query;
            }

            return relativeURI;
        }
    }
}
