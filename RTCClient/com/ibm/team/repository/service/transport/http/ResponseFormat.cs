namespace com.ibm.team.repository.service.transport.http
{
    /// <summary>
    /// Specifies how the response should be presented back to the JSON client
    /// </summary>
    public enum ResponseFormat
    {
        /// <summary>
        /// Standard.  Just display what the DTO would do if you tunneled it through the Dojo JsonService
        /// </summary>
        TEXT_JSON,

        /// <summary>
        /// Prints the text right back to the requestor as plain text
        /// </summary>
        TEXT_PLAIN,

        /// <summary>
        /// The response is an XML document
        /// </summary>
        XML,

        /// <summary>
        /// Alias with the same underlying value as TEXT_PLAIN, so a switch statement cannot have
        /// separate cases for both names.
        /// </summary>
        TEXT = TEXT_PLAIN
    };
}
