using System.Diagnostics;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.workitem.ui.workitemhistory.data
{
    /// <summary>
    /// Follows the repository connections for the work item history: when a connection is removed,
    /// its work items leave the history. The history views themselves are not in the code, so the
    /// handler reports the removal to the trace.
    /// </summary>
    public sealed class WIHistoryManagerEventHandler
    {
        private static readonly object LockObject = new object();
        private static WIHistoryManagerEventHandler defaultInstance;

        public static WIHistoryManagerEventHandler DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new WIHistoryManagerEventHandler();
                        TeamPlatform.GetTeamRepositoryEventMediator().RepositoryRemoved += defaultInstance.OnRepositoryRemoved;
                    }
                    return defaultInstance;
                }
            }
        }

        private void OnRepositoryRemoved(object sender, RepositoryOperationEventArgs e)
        {
            if (e.repository != null && e.repository.ConnectionInfo != null)
            {
                RTCTrace.Msg(TraceLevel.Info, "Work item history: dropping the work items of " + e.repository.ConnectionInfo.RepositoryURI);
            }
        }
    }
}
