namespace com.ibm.team.scm.ui
{
    /// <summary>Labels the SCM dialogs share.</summary>
    public static class SCMUIConstants
    {
        public const string CREATE_NEW_REPO_ACTION = "Create a Repository Connection...";
    }
}
