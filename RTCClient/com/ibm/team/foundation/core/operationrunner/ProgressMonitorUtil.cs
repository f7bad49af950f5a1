using System;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Helpers that let callers pass a null monitor and that check for cancellation.
    /// </summary>
    public static class ProgressMonitorUtil
    {
        /// <summary>
        /// Begins the work on the monitor, or on a new NullProgressMonitor when none is given.
        /// </summary>
        /// <returns>the monitor to report to; never null</returns>
        public static IProgressMonitor BeginWork(IProgressMonitor monitor, string name, int totalWork)
        {
            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }
            monitor.BeginWork(name, totalWork);
            return monitor;
        }

        /// <summary>
        /// Throws OperationCanceledException when the user asked to cancel.
        /// </summary>
        public static void CheckCancel(IProgressMonitor monitor)
        {
            if (monitor != null && monitor.Canceled)
            {
                throw new OperationCanceledException();
            }
        }

        public static void Done(IProgressMonitor monitor)
        {
            if (monitor != null)
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Advances the caller's monitor by one unit once a request has finished.
        /// </summary>
        public static void IncrementParentMonitorCount(IProgressMonitor monitor, int requestId)
        {
            if (monitor != null)
            {
                monitor.Worked(1);
            }
        }
    }
}
