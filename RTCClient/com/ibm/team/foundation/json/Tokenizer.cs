/*
 * Turns characters from a TextReader into JSON tokens, one per call to Next, with one character of
 * lookahead kept in lastChar. The constructor primes that lookahead. ReadString, ReadNumber and
 * ReadIdentifier each start on the character held in lastChar and stop on the first character
 * after what they consumed. Next skips whitespace, then looks at the lookahead to choose one of
 * those readers or to return a punctuation token. Beyond strict JSON it accepts single-quoted
 * strings, \x, \v and octal escapes, and hex and octal integers. Bad input raises IOException with
 * a message that includes the current offset.
 */
using System.IO;
using System.Text;
using com.ibm.team.foundation.json.resources;

namespace com.ibm.team.foundation.json {
    public class Tokenizer {
        private readonly TextReader reader;
        /// <summary>
        /// Zero-based position of the character in lastChar; it starts at -1 so the first
        /// successful read makes it 0.
        /// </summary>
        private int offsetNo;
        /// <summary>
        /// Held as the int from TextReader.Read, so -1 marks end of input apart from every real
        /// character.
        /// </summary>
        private int lastChar;

        public Tokenizer(TextReader reader) {
            this.reader = reader;
            offsetNo = -1;
            lastChar = '\n';
            // Loads the first character so Next always finds its lookahead ready.
            ReadChar();
        }

        public Token Next() {
            // (char)-1 is U+FFFF, which is not whitespace, so this loop stops at end of input.
            while (char.IsWhiteSpace((char) lastChar)) {
                ReadChar();
            }

            switch (lastChar) {
                case -1:
                    ReadChar();
                    return Token.TokenEOF;
                // Either quote opens a string; ReadString takes the closing quote from the opening
                // one.
                case '"':
                case '\'':
                    // ReSharper disable AssignNullToNotNullAttribute
                    var o = ReadString();
                    return new Token(o);
                // ReSharper restore AssignNullToNotNullAttribute
                case '-':
                // A number may start with '-' or '.', but not '+', so "+1" reaches the default
                // case and throws.
                case '.':
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    var o1 = ReadNumber();
                    return new Token(o1);
                case '{':
                    ReadChar();
                    return Token.TokenBraceL;
                case '}':
                    ReadChar();
                    return Token.TokenBraceR;
                case '[':
                    ReadChar();
                    return Token.TokenBrackL;
                case ']':
                    ReadChar();
                    return Token.TokenBrackR;
                case ':':
                    ReadChar();
                    return Token.TokenColon;
                case ',':
                    ReadChar();
                    return Token.TokenComma;
                // Only the first letters of null, true and false are matched here; ReadIdentifier
                // gathers the rest, so "nul" throws, while "true1" gives TokenTrue and then the
                // number 1.
                case 't':
                case 'n':
                case 'f':
                    var o2 = ReadIdentifier();
                    if (o2.Equals("null"))
                        return Token.TokenNull;
                    if (o2.Equals("true"))
                        return Token.TokenTrue;
                    if (o2.Equals("false"))
                        return Token.TokenFalse;
                    throw new IOException(string.Format(JSONResources.Tokenizer_error_unexpected_identifier, o2,
                        CurrentOffset()));
                default:
                    throw new IOException(string.Format(JSONResources.Tokenizer_error_unexpected_character, lastChar,
                        CurrentOffset()));
            }
        }

        private string ReadString() {
            string result = null;
            var sb = new StringBuilder();
            // Only the opening quote kind ends the string, so 'say "hi"' keeps its double quotes
            // as plain text.
            var quoteChar = lastChar;
            ReadChar();
            while (-1 != lastChar && quoteChar != lastChar) {
                if (lastChar == '\\') {
                    ReadChar();
                    switch (lastChar) {
                        case '\'':
                            ReadChar();
                            sb.Append('\'');
                            break;
                        case '"':
                            ReadChar();
                            sb.Append('\"');
                            break;
                        // This case comes before the octal default, so "\012" gives a NUL
                        // character followed by the text "12".
                        case '0':
                            ReadChar();
                            sb.Append('\0');
                            break;
                        case '/':
                            ReadChar();
                            sb.Append('/');
                            break;
                        case 'b':
                            ReadChar();
                            sb.Append('\b');
                            break;
                        case 'f':
                            ReadChar();
                            sb.Append('\f');
                            break;
                        case 'n':
                            ReadChar();
                            sb.Append('\n');
                            break;
                        case 'r':
                            ReadChar();
                            sb.Append('\r');
                            break;
                        case 't':
                            ReadChar();
                            sb.Append('\t');
                            break;
                        case '\\':
                            ReadChar();
                            sb.Append('\\');
                            break;
                        case 'v':
                            ReadChar();
                            sb.Append((char) 0x0b);
                            break;
                        case 'u':
                        case 'x': {
                            var hex = new StringBuilder();
                            var hexLen = 2;
                            if (lastChar == 'u') {
                                hexLen = 4;
                            }
                            for (var i = 0; i < hexLen; ++i) {
                                ReadChar();
                                // The digit is added before the check so the error message shows
                                // the bad character.
                                hex.Append((char) lastChar);
                                if (!IsHexDigit(lastChar))
                                    throw new IOException(string.Format(
                                        JSONResources.Tokenizer_error_unexpected_hex_digit, hex, CurrentOffset()));
                            }
                            // The loop leaves lastChar on the last hex digit; this read moves past
                            // it.
                            ReadChar();
                            try {
                                var x = System.Convert.ToInt32(hex.ToString(), 16);
                                sb.Append((char) x);
                            }
                            catch (System.FormatException) {
                                throw new IOException(string.Format(JSONResources.Tokenizer_error_unexpected_hex_digit,
                                    hex, CurrentOffset()));
                            }
                            break;
                        }
                        // Any escape letter not handled above must be an octal digit 1 to 7, since
                        // '0' is taken above; "\q" throws the unsupported escape error.
                        default:
                            if (!IsOctalDigit(lastChar))
                                throw new IOException(
                                    string.Format(JSONResources.Tokenizer_error_unsupported_escape_sequence,
                                        string.Empty + (char) lastChar, lastChar, sb, CurrentOffset()));
                            var oct = new StringBuilder();
                            oct.Append((char) lastChar);
                            for (var i = 0; i < 2; ++i) {
                                ReadChar();
                                // On a non-octal character the loop breaks, leaving that character
                                // in lastChar for the outer loop to handle.
                                if (!IsOctalDigit(lastChar))
                                    break;
                                oct.Append((char) lastChar);
                            }
                            try {
                                var x = System.Convert.ToInt32(oct.ToString(), 8);
                                sb.Append((char) x);
                            }
                            catch (System.FormatException) {
                                throw new IOException(string.Format(JSONResources.Tokenizer_error_unexpected_hex_digit,
                                    oct, CurrentOffset()));
                            }
                            break;
                    }
                }
                else {
                    sb.Append((char) lastChar);
                    ReadChar();
                }
            }
            // Reaching end of input before the matching quote means the string was never closed.
            if (-1 == lastChar) {
                throw new IOException(
                    string.Format(JSONResources.Tokenizer_error_unterminated_string, sb, CurrentOffset()));
            }
            // Consumes the closing quote so the next token starts after it.
            ReadChar();

            result = sb.ToString();

            sb = null;

            return result;
        }

        private object ReadNumber() {
            var sb = new StringBuilder();
            // Collects every character in the number set without checking their order, so "1-2" is
            // gathered whole and then fails to parse, raising IOException.
            while (IsDigitChar(lastChar)) {
                sb.Append((char) lastChar);
                ReadChar();
            }
            var str = sb.ToString();
            try {
                // A '.' or an exponent letter makes a double, unless an 'x' marks hex: "1.5e3"
                // gives 1500.0, while "0x1E" stays a hex integer.
                if (str.IndexOf('.') != -1 || (str.IndexOfAny(new[] {'e', 'E'}) != -1 && str.ToUpper().IndexOf('X') == -1))
                    return double.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
                var sign = string.Empty;
                // The sign is removed first so the "0x" and leading-zero checks see the digits.
                if (str.StartsWith("-")) {
                    sign = "-";
                    str = str.Substring(1);
                }
                // "0x1E" parses "1E" in base 16 and gives 30.
                if (str.ToUpper().StartsWith("0X"))
                    return System.Convert.ToInt64(sign + str.Substring(2), 16);
                // A leading zero means octal: "017" gives 15, "0" alone falls through to decimal,
                // and "08" fails the base-8 parse and becomes an IOException.
                if (str.StartsWith("0") && str.Length > 1)
                    return System.Convert.ToInt64(sign + str.Substring(1), 8);
                return System.Convert.ToInt64(sign + str, 10);
            }
            catch (System.FormatException e) {
                // Only FormatException is turned into IOException; the original is kept as the
                // inner exception.
                throw new IOException(string.Format(JSONResources.Tokenizer_error_invalid_number, str, CurrentOffset()), e);
            }
        }

        /// <summary>
        /// Accepts both upper and lower case hex letters.
        /// </summary>
        private static bool IsHexDigit(int c) {
            switch (c) {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case 'a':
                case 'b':
                case 'c':
                case 'd':
                case 'e':
                case 'f':
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Used both to start an octal escape and to extend it.
        /// </summary>
        private static bool IsOctalDigit(int c) {
            switch (c) {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Includes e, E, x, X, '.', '+' and '-' so exponents and hex prefixes stay in one run.
        /// Other hex letters are not included, so "0x1F" ends before the F, gives 1, and leaves F
        /// as the next character.
        /// </summary>
        private static bool IsDigitChar(int c) {
            switch (c) {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case 'e':
                case 'E':
                case 'x':
                case 'X':
                case '.':
                case '+':
                case '-':
                    return true;
                default:
                    return false;
            }
        }

        private string ReadIdentifier() {
            var sb = new StringBuilder();
            // char.IsLetter also accepts non-ASCII letters; a digit, space or punctuation mark
            // ends the word.
            while (-1 != lastChar && char.IsLetter((char) lastChar)) {
                sb.Append((char) lastChar);
                ReadChar();
            }
            return sb.ToString();
        }

        private void ReadChar() {
            lastChar = reader.Read();
            // At end of input the offset is not advanced, so later errors report the position of
            // the last real character.
            if (-1 == lastChar)
                return;
            offsetNo++;
        }

        public string CurrentOffset() {
            // Reports the position of the character now in lastChar, which is the one that caused
            // any error.
            return string.Format(JSONResources.Tokenizer_on_offset, offsetNo);
        }
    }
}
