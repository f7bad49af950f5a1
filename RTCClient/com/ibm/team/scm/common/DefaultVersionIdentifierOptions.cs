namespace com.ibm.team.scm.common
{
    /// <summary>The version identifier options of a host that sets none of its own.</summary>
    public sealed class DefaultVersionIdentifierOptions : IVersionIdentifierOptions
    {
        public static readonly DefaultVersionIdentifierOptions Instance = new DefaultVersionIdentifierOptions();
    }
}
