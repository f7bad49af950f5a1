/*
 * Contract for objects that write themselves as JSON text to a TextWriter.
 */
using System.IO;

namespace com.ibm.team.foundation.json {
    public interface IJSONSerializable {
        void Serialize(TextWriter writer);

        void Serialize(TextWriter writer, bool verbose);

        string ToString();
    }
}
