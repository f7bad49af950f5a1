/*
 * A JSON array that is a list of plain objects, so elements are added and read by index.
 * Serializing goes through JSONObject.Write starting at nesting depth zero, and ToString gives the
 * compact form.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace com.ibm.team.foundation.json
{
    /// <summary>
    /// A JSON array: an ordered list of JSON values.
    /// </summary>
    public class JSONArray : List<object>, IJSONSerializable
    {
        public JSONArray()
        {
        }

        public JSONArray(int capacity)
            : base(capacity)
        {
        }

        public void Serialize(TextWriter writer)
        {
            // Compact by default; the verbose flag is only passed on to JSONObject.Write.
            Serialize(writer, false);
        }

        public void Serialize(TextWriter writer, bool verbose)
        {
            JSONObject.Write(writer, this, verbose, 0);
        }

        public string ToString(bool verbose)
        {
            // The writer's format provider is the invariant culture, not the user's.
            StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
            Serialize(writer, verbose);
            return writer.ToString();
        }

        public override string ToString()
        {
            return ToString(false);
        }
    }
}
