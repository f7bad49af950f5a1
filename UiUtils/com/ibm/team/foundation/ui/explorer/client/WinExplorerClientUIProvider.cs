using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.foundation.ui.explorer.client
{
    /// <summary>
    /// The client UI of Windows Explorer, which has no status bar of ours: the status of
    /// background work shows in a progress window beside Explorer's, on the given Dispatcher's thread.
    /// </summary>
    public class WinExplorerClientUIProvider : IClientUIProvider
    {
        public IProgressViewer GetStatusViewer(Dispatcher dispatcher, string title)
        {
            if (dispatcher == null)
            {
                return new HiddenProgressViewer();
            }
            if (dispatcher.CheckAccess())
            {
                return new ProgressMonitorDialog(null, title);
            }
            return (IProgressViewer) dispatcher.Invoke(new System.Func<ProgressMonitorDialog>(() => new ProgressMonitorDialog(null, title)));
        }
    }
}
