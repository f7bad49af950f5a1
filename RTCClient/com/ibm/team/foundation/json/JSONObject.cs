/*
 * Holds a JSON object as an ordered list of key/value pairs and converts between that model and
 * JSON text. ParseAny hands a Tokenizer's tokens to the recursive ParseValue, which builds
 * JSONObjects through Put and JSONArrays through Add, and it rejects any text left after the first
 * value. Every writer (ToString, Serialize, PrettyPrint and ToStream) goes through the static,
 * recursive Write. Verbose output adds a newline and two spaces per nesting level. A parse error
 * comes out as an IOException naming the token and the tokenizer's offset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using com.ibm.team.foundation.json.resources;

namespace com.ibm.team.foundation.json
{
    /// <summary>
    /// A JSON object that keeps its members in the order they were put or inserted, with the
    /// parser (ParseAny) and the writer (ToString, ToStream) for JSON text.
    /// </summary>
    public class JSONObject : IJSONSerializable
    {
        /// <summary>
        /// IndexOf scans this list in order, and Put and Insert replace a key instead of adding it
        /// twice, so each key occurs once and the list order is the order in which members are
        /// written.
        /// </summary>
        private readonly List<KeyValuePair<string, object>> members = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Parses one JSON value: a JSONObject, a JSONArray, a string, a long, a double, a bool or null.
        /// </summary>
        /// <exception cref="IOException">when the text is not valid JSON</exception>
        public static object ParseAny(TextReader reader)
        {
            Tokenizer tokenizer = new Tokenizer(reader);
            // The first token is read here and passed in, because ParseValue dispatches on a token
            // it is given rather than reading one itself.
            object result = ParseValue(tokenizer, tokenizer.Next());
            // One value must fill the whole text: for "1 2" the token after the value is not EOF,
            // so the parse fails.
            Token rest = tokenizer.Next();
            if (rest != Token.TokenEOF)
            {
                throw Unexpected(rest, tokenizer);
            }
            return result;
        }

        /// <summary>
        /// Indents the JSON text for reading; text that is not JSON is returned as it is.
        /// </summary>
        public static string PrettyPrint(string json)
        {
            try
            {
                object value = ParseAny(new StringReader(json));
                StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
                // The text is parsed and written again with verbose on, so whitespace is rebuilt
                // and a repeated key collapses: {"a":1,"a":2} prints as {"a": 2}.
                Write(writer, value, true, 0);
                return writer.ToString();
            }
            catch (IOException)
            {
                return json;
            }
        }

        private static object ParseValue(Tokenizer tokenizer, Token token)
        {
            if (token == Token.TokenBraceL)
            {
                JSONObject obj = new JSONObject();
                token = tokenizer.Next();
                // "{}" returns here because the loop below requires a key, so "{,}" fails at once.
                if (token == Token.TokenBraceR)
                {
                    return obj;
                }
                while (true)
                {
                    // Keys must be string tokens: {1:2} is rejected even though a number is a
                    // value token, and {"a":1,} fails because the token after the comma is not a
                    // key.
                    if (!IsValueToken(token) || !(token.Value is string))
                    {
                        throw Unexpected(token, tokenizer);
                    }
                    string key = (string) token.Value;
                    token = tokenizer.Next();
                    if (token != Token.TokenColon)
                    {
                        throw Unexpected(token, tokenizer);
                    }
                    // Put keeps the first position of a repeated key but stores the last value it
                    // was given.
                    obj.Put(key, ParseValue(tokenizer, tokenizer.Next()));
                    token = tokenizer.Next();
                    if (token == Token.TokenBraceR)
                    {
                        return obj;
                    }
                    if (token != Token.TokenComma)
                    {
                        throw Unexpected(token, tokenizer);
                    }
                    token = tokenizer.Next();
                }
            }
            if (token == Token.TokenBrackL)
            {
                JSONArray array = new JSONArray();
                token = tokenizer.Next();
                // "[]" returns here. After a comma the next token goes straight to ParseValue, so
                // "[1,]" fails there on ']'.
                if (token == Token.TokenBrackR)
                {
                    return array;
                }
                while (true)
                {
                    array.Add(ParseValue(tokenizer, token));
                    token = tokenizer.Next();
                    if (token == Token.TokenBrackR)
                    {
                        return array;
                    }
                    if (token != Token.TokenComma)
                    {
                        throw Unexpected(token, tokenizer);
                    }
                    token = tokenizer.Next();
                }
            }
            // null, true and false are left out of IsValueToken but are valid here, and their
            // Value is null or the boxed bool.
            if (token == Token.TokenNull || token == Token.TokenTrue || token == Token.TokenFalse || IsValueToken(token))
            {
                return token.Value;
            }
            throw Unexpected(token, tokenizer);
        }

        /// <summary>
        /// Tokens are compared by reference with the singletons, so this is true only for the
        /// string, long and double tokens the Tokenizer creates.
        /// </summary>
        private static bool IsValueToken(Token token)
        {
            return token != Token.TokenEOF && token != Token.TokenBraceL && token != Token.TokenBraceR
                && token != Token.TokenBrackL && token != Token.TokenBrackR && token != Token.TokenColon
                && token != Token.TokenComma && token != Token.TokenNull && token != Token.TokenTrue
                && token != Token.TokenFalse;
        }

        /// <summary>
        /// The exception is returned rather than thrown, so callers write "throw Unexpected(...)"
        /// and the compiler sees that each branch ends.
        /// </summary>
        private static IOException Unexpected(Token token, Tokenizer tokenizer)
        {
            return new IOException(string.Format(JSONResources.JSONObject_error_unexpected_token, token,
                tokenizer.CurrentOffset()));
        }

        public object Get(string key)
        {
            int index = IndexOf(key);
            // A missing key and a key stored with a null value both give null here.
            return index < 0 ? null : members[index].Value;
        }

        /// <summary>Sets the member; a new key goes to the end.</summary>
        public void Put(string key, object value)
        {
            int index = IndexOf(key);
            if (index < 0)
            {
                members.Add(new KeyValuePair<string, object>(key, value));
            }
            else
            {
                // Replacing in place keeps the member's position.
                members[index] = new KeyValuePair<string, object>(key, value);
            }
        }

        /// <summary>Sets the member at the given position, removing an earlier member of that key.</summary>
        public void Insert(int index, string key, object value)
        {
            int existing = IndexOf(key);
            if (existing >= 0)
            {
                // The old member is removed first, so index counts positions in the list without
                // it. With a, b, c, calling Insert(0, "c", x) gives c, a, b.
                members.RemoveAt(existing);
            }
            // An index past the end is capped at Count, so Insert(10, ...) on three members
            // appends.
            members.Insert(Math.Min(index, members.Count), new KeyValuePair<string, object>(key, value));
        }

        public ICollection<object> Values
        {
            // ConvertAll builds a new list, so changing the result leaves the members unchanged.
            get { return members.ConvertAll(m => m.Value); }
        }

        private int IndexOf(string key)
        {
            // This uses string ==, an ordinal comparison, so keys are case-sensitive; the lookup
            // is linear in the member count.
            return members.FindIndex(m => m.Key == key);
        }

        public void Serialize(TextWriter writer)
        {
            Serialize(writer, false);
        }

        public void Serialize(TextWriter writer, bool verbose)
        {
            Write(writer, this, verbose, 0);
        }

        public string ToString(bool verbose)
        {
            StringWriter writer = new StringWriter(CultureInfo.InvariantCulture);
            Serialize(writer, verbose);
            return writer.ToString();
        }

        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// Writes the JSON text into a temporary file, for documents too big to be held as one string.
        /// </summary>
        /// <returns>the FileStream of that file, positioned at its start</returns>
        public Stream ToStream(bool verbose)
        {
            // DeleteOnClose removes the temporary file when the returned stream is disposed, so
            // the caller owns that disposal.
            FileStream stream = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite,
                FileShare.None, 4096, FileOptions.DeleteOnClose);
            try
            {
                // UTF-8 without a byte order mark. The writer is not disposed, because disposing
                // it would close the stream and delete the file.
                StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
                Serialize(writer, verbose);
                writer.Flush();
                // Flush moves the buffered text into the file before the rewind, so the caller
                // reads the whole text from byte zero.
                stream.Position = 0;
            }
            catch
            {
                // On failure the stream is disposed, which deletes the file, and the exception is
                // rethrown.
                stream.Dispose();
                throw;
            }
            return stream;
        }

        /// <summary>
        /// The order of the type tests matters: Enum and DateTime also implement IFormattable, so
        /// without their earlier branches they would be written unquoted through the numeric
        /// branch.
        /// </summary>
        internal static void Write(TextWriter writer, object value, bool verbose, int indent)
        {
            if (value == null)
            {
                writer.Write("null");
            }
            else if (value is JSONObject)
            {
                List<KeyValuePair<string, object>> list = ((JSONObject) value).members;
                writer.Write('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0)
                    {
                        writer.Write(',');
                    }
                    // In compact mode NewLine writes nothing, giving {"a":1,"b":[2]}.
                    NewLine(writer, verbose, indent + 1);
                    WriteString(writer, list[i].Key);
                    writer.Write(verbose ? ": " : ":");
                    Write(writer, list[i].Value, verbose, indent + 1);
                }
                // The closing newline is written only when there are members, so empty containers
                // print as {} and [] even in verbose mode.
                if (list.Count > 0)
                {
                    NewLine(writer, verbose, indent);
                }
                writer.Write('}');
            }
            else if (value is JSONArray)
            {
                JSONArray array = (JSONArray) value;
                writer.Write('[');
                for (int i = 0; i < array.Count; i++)
                {
                    if (i > 0)
                    {
                        writer.Write(',');
                    }
                    NewLine(writer, verbose, indent + 1);
                    Write(writer, array[i], verbose, indent + 1);
                }
                if (array.Count > 0)
                {
                    NewLine(writer, verbose, indent);
                }
                writer.Write(']');
            }
            else if (value is bool)
            {
                // This writes lowercase JSON literals; bool.ToString would give "True".
                writer.Write((bool) value ? "true" : "false");
            }
            else if (value is string || value is char || value is Enum || value is Guid || value is Uri)
            {
                // These are quoted; an enum is written by its name.
                WriteString(writer, value.ToString());
            }
            else if (value is DateTime)
            {
                // The round-trip "o" format gives ISO 8601 text that keeps the full precision.
                WriteString(writer, ((DateTime) value).ToString("o", CultureInfo.InvariantCulture));
            }
            else if (value is IFormattable)
            {
                // Numbers are unquoted. "R" makes a double or float read back to the same value,
                // and the invariant culture keeps '.' as the decimal separator.
                writer.Write(((IFormattable) value).ToString(value is double || value is float ? "R" : null,
                    CultureInfo.InvariantCulture));
            }
            else
            {
                // Any other object is written as its ToString text, quoted.
                WriteString(writer, value.ToString());
            }
        }

        private static void NewLine(TextWriter writer, bool verbose, int indent)
        {
            if (verbose)
            {
                writer.Write('\n');
                // Two spaces per level: indent 2 writes four spaces.
                writer.Write(new string(' ', indent * 2));
            }
        }

        private static void WriteString(TextWriter writer, string s)
        {
            writer.Write('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"':
                        writer.Write("\\\"");
                        break;
                    case '\\':
                        writer.Write("\\\\");
                        break;
                    case '\n':
                        writer.Write("\\n");
                        break;
                    case '\r':
                        writer.Write("\\r");
                        break;
                    case '\t':
                        writer.Write("\\t");
                        break;
                    case '\b':
                        writer.Write("\\b");
                        break;
                    case '\f':
                        writer.Write("\\f");
                        break;
                    default:
                        if (c < ' ')
                        {
                            writer.Write("\\u{0:x4}", (int) c);
                        }
                        else
                        {
                            writer.Write(c);
                        }
                        break;
                }
            }
            writer.Write('"');
        }
    }
}
