/*
 * Lazily creates a single ScmWorkItemPackage under a lock, so concurrent first reads of
 * DefaultInstance still construct it only once. Construction reads the DefaultInstance of two SCM
 * work item initializers in turn, which happens only the first time this singleton is requested.
 */
using com.ibm.team.explorer.initializer;

namespace com.ibm.team.explorer.initializer
{
    internal class ScmWorkItemPackage
    {
        private static ScmWorkItemPackage defaultInstance = null;
        private static object LockObject = new object();
        public static ScmWorkItemPackage DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ScmWorkItemPackage();
                    }
                    return defaultInstance;
                }
            }
        }

        /// <summary>
        /// The locals are never used, because reading each property is the whole point: it forces
        /// creation of that initializer.
        /// </summary>
        private ScmWorkItemPackage()
        {
            { com.ibm.team.explorer.scm.workitem.ScmWinExplorerWorkItemInitializer scmWIWEInit = com.ibm.team.explorer.scm.workitem.ScmWinExplorerWorkItemInitializer.DefaultInstance; }
            { com.ibm.team.scm.workitem.ScmWorkItemsContributionsInitializer scmWorkItemsContribInit = com.ibm.team.scm.workitem.ScmWorkItemsContributionsInitializer.DefaultInstance; }
        }
    }
}
