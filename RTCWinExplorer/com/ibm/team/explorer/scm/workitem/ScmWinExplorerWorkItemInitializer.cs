/*
 * Registers the work item context menu contribution for FileItem selections once: the first read
 * of DefaultInstance builds the sole instance under a lock, and its private constructor performs
 * the registration.
 */
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.menucontributions;
using com.ibm.team.explorer.scm.workitems.util;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.explorer.scm.workitem
{
    public class ScmWinExplorerWorkItemInitializer
    {
        private static ScmWinExplorerWorkItemInitializer defaultInstance = null;

        // Lock synchronization object
        private static object LockObject = new object();

        /// <summary>
        /// Singleton
        /// </summary>
        public static ScmWinExplorerWorkItemInitializer DefaultInstance
        {
            get
            {
                // Holding the lock across the null check and creation keeps two threads from both
                // constructing, and so both registering, the contribution.
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ScmWinExplorerWorkItemInitializer();
                    }
                    return defaultInstance;
                }
            }
        }

        private ScmWinExplorerWorkItemInitializer()
        {
            /* Initialize Menu contributions */
            MenuContributionRegistry mcr = MenuContributionRegistry.INSTANCE;

            mcr.AddContextMenuContribution(typeof(FileItem), new ScmWorkItemMenuConribution());

        }
    }
}
