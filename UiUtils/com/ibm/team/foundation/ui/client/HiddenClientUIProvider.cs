using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.client
{
    /// <summary>The provider of a host without a status display: background work is not shown.</summary>
    public class HiddenClientUIProvider : IClientUIProvider
    {
        public IProgressViewer GetStatusViewer(Dispatcher dispatcher, string title)
        {
            return new HiddenProgressViewer();
        }
    }
}
