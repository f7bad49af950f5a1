/*
 * Lazily creates a single WorkItemPackage under a lock, and its constructor only reads the work
 * item history event handler's DefaultInstance, so that handler is reached the first time this
 * singleton is requested.
 */
using com.ibm.team.explorer.initializer;

namespace com.ibm.team.explorer.initializer
{
    internal class WorkItemPackage
    {
        private static WorkItemPackage defaultInstance = null;
        private static object LockObject = new object();
        public static WorkItemPackage DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new WorkItemPackage();
                    }
                    return defaultInstance;
                }
            }
        }

        private WorkItemPackage()
        {
            // The read forces the handler to be created, and the result is discarded.
            com.ibm.team.workitem.ui.workitemhistory.data.WIHistoryManagerEventHandler ignored = com.ibm.team.workitem.ui.workitemhistory.data.WIHistoryManagerEventHandler.DefaultInstance;
        }
    }
}
