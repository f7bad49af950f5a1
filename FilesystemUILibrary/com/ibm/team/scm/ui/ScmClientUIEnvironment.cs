using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;

namespace com.ibm.team.scm.ui
{
    /// <summary>What the host hands the SCM UI library: how local files are opened, what follows a load.</summary>
    public static class ScmClientUIEnvironment
    {
        public static IFileOpenUtility CurrentFileOpenUtility { get; set; }

        /// <summary>What is done once a workspace is loaded.</summary>
        public static DefaultScmClientLoadHelper CurrentClientLoadHelper { get; set; }

        /// <summary>What the host offers scripts.</summary>
        public static ScriptingMediatorProvider ScriptingMediatorProvider { get; set; }
    }
}
