/*
 * Gives the JSON tokenizer and parser their localized error messages, looked up by key in a
 * resource file embedded in this assembly. Every property fetches its string on each access
 * through one ResourceManager that is created on first use, in the culture set in Culture.
 */
using System.Globalization;
using System.Resources;

namespace com.ibm.team.foundation.json.resources
{
    /// <summary>
    /// The messages of the JSON parser, read from JSONResources.resx.
    /// </summary>
    internal static class JSONResources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // The base name must match the embedded resource's full name, or GetString
                    // throws MissingManifestResourceException.
                    resourceManager = new ResourceManager("com.ibm.team.foundation.json.resources.JSONResources",
                        typeof(JSONResources).Assembly);
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// While null, ResourceManager uses the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property name repeats its resource key, so a key renamed in the resource file must
        /// be renamed in its string here too.
        /// </summary>
        internal static string JSONObject_error_unexpected_token
        {
            get { return ResourceManager.GetString("JSONObject_error_unexpected_token", Culture); }
        }

        internal static string Tokenizer_error_invalid_number
        {
            get { return ResourceManager.GetString("Tokenizer_error_invalid_number", Culture); }
        }

        internal static string Tokenizer_error_unexpected_character
        {
            get { return ResourceManager.GetString("Tokenizer_error_unexpected_character", Culture); }
        }

        internal static string Tokenizer_error_unexpected_hex_digit
        {
            get { return ResourceManager.GetString("Tokenizer_error_unexpected_hex_digit", Culture); }
        }

        internal static string Tokenizer_error_unexpected_identifier
        {
            get { return ResourceManager.GetString("Tokenizer_error_unexpected_identifier", Culture); }
        }

        internal static string Tokenizer_error_unsupported_escape_sequence
        {
            get { return ResourceManager.GetString("Tokenizer_error_unsupported_escape_sequence", Culture); }
        }

        internal static string Tokenizer_error_unterminated_string
        {
            get { return ResourceManager.GetString("Tokenizer_error_unterminated_string", Culture); }
        }

        internal static string Tokenizer_on_offset
        {
            get { return ResourceManager.GetString("Tokenizer_on_offset", Culture); }
        }
    }
}
