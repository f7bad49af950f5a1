namespace com.ibm.team.scm.common
{
    /// <summary>
    /// Who may read a component: its read scope (see VisibilityData) and, when the scope defers to
    /// a process area, that area's item id.
    /// </summary>
    public class SourceArtifactVisibility
    {
        public SourceArtifactVisibility(string readScope, string definingParentItemId)
        {
            ReadScope = readScope;
            DefiningParentItemId = definingParentItemId;
        }

        public string ReadScope { get; private set; }

        public string DefiningParentItemId { get; private set; }
    }
}
