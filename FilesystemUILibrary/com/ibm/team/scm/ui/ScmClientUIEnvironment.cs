using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui
{
    /// <summary>What the host hands the SCM UI library: how local files are opened.</summary>
    public static class ScmClientUIEnvironment
    {
        public static IFileOpenUtility CurrentFileOpenUtility { get; set; }
    }
}
