namespace com.ibm.team.filesystem.rest.client.share
{
    /// <summary>A pattern of file names to ignore, with the '*' and '?' wildcards, as .jazzignore holds them.</summary>
    public class Pattern
    {
        public Pattern(string glob)
        {
            Glob = glob;
        }

        public string Glob { get; private set; }
    }
}
