namespace com.ibm.team.scm.common
{
    /// <summary>The read scopes of a component (SourceArtifactVisibility.ReadScope).</summary>
    public static class VisibilityData
    {
        public const string PUBLIC_SCOPE = "public";
    }
}
