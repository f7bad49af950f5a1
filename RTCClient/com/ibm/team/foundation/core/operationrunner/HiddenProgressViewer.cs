using System.Threading;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// A viewer that shows nothing: for background work that the user did not start.
    /// Its monitor keeps the cancel request only.
    /// </summary>
    public class HiddenProgressViewer : IProgressViewer
    {
        public IProgressMonitor Open(bool isBlocking, bool canCancel)
        {
            return new NullProgressMonitor();
        }

        public void WaitUntilDone(WaitHandle workDone)
        {
            workDone.WaitOne();
        }

        public void Close()
        {
        }
    }
}
