using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.client
{
    /// <summary>The user interface the host gives to shared code.</summary>
    public interface IClientUIProvider
    {
        /// <summary>
        /// A viewer for background work the user should see going on without waiting for it.
        /// </summary>
        /// <param name="dispatcher">the Dispatcher of the user interface that starts the work</param>
        /// <param name="title">what is being done</param>
        IProgressViewer GetStatusViewer(Dispatcher dispatcher, string title);
    }
}
