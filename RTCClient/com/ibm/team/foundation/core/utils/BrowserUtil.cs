using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.utils
{
    /// <summary>
    /// Opens web addresses in the browser the user chose as the default one.
    /// </summary>
    public static class BrowserUtil
    {
        public static void OpenInDefaultBrowser(string url)
        {
            RTCTrace.Msg(TraceLevel.Info, "BrowserUtil: opening " + url);
            Shell32.OpenFile(url);
        }
    }
}
