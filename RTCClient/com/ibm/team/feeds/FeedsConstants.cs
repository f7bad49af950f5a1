namespace com.ibm.team.feeds
{
    /// <summary>Names shared by the feeds the client reads and the server writes.</summary>
    public static class FeedsConstants
    {
        /// <summary>The XML namespace of the news items' custom attributes (e.g. the delivering Workspace).</summary>
        public const string DEFAULT_EXTENSION_NAMESPACE_URI = "http://jazz.net/xmlns/foundation/feeds/extension/1.0/";
    }
}
