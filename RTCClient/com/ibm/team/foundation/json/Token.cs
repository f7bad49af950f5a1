namespace com.ibm.team.foundation.json
{
    /// <summary>
    /// A token read by the Tokenizer: one of the punctuation and literal singletons, or a
    /// value token holding a string, a long or a double.
    /// </summary>
    public class Token
    {
        public static readonly Token TokenEOF = new Token("EOF");
        public static readonly Token TokenBraceL = new Token("{");
        public static readonly Token TokenBraceR = new Token("}");
        public static readonly Token TokenBrackL = new Token("[");
        public static readonly Token TokenBrackR = new Token("]");
        public static readonly Token TokenColon = new Token(":");
        public static readonly Token TokenComma = new Token(",");
        public static readonly Token TokenNull = new Token(null);
        public static readonly Token TokenTrue = new Token(true);
        public static readonly Token TokenFalse = new Token(false);

        private readonly object value;

        public Token(object value)
        {
            this.value = value;
        }

        /// <summary>The value the token stands for (the text of a punctuation token).</summary>
        public object Value
        {
            get { return value; }
        }

        public override string ToString()
        {
            return value == null ? "null" : value.ToString();
        }
    }
}
