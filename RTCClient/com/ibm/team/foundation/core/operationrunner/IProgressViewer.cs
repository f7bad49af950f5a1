using System.Threading;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Shows the progress of an operation that an OperationRunner runs in the background:
    /// a modal dialog, a text in a page, a status line, or nothing.
    /// </summary>
    public interface IProgressViewer
    {
        /// <summary>
        /// Called on the caller's thread before the work starts.
        /// </summary>
        /// <param name="isBlocking">true when the caller waits for the work (see WaitUntilDone)</param>
        /// <param name="canCancel">whether the user may ask to cancel</param>
        /// <returns>the monitor the work reports to</returns>
        IProgressMonitor Open(bool isBlocking, bool canCancel);

        /// <summary>
        /// Called on the caller's thread of a blocking run: returns once workDone is set.
        /// A viewer with a user interface keeps it responsive meanwhile.
        /// </summary>
        void WaitUntilDone(WaitHandle workDone);

        /// <summary>
        /// Called once the work is over, from any thread.
        /// </summary>
        void Close();
    }
}
