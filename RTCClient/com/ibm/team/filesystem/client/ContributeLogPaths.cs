using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Contributes the log paths of the sandboxes (their metadata folder, where the daemon logs) to the client's
    /// trace, once each: the sandbox named, and every sandbox that connects once the listener is registered.
    /// </summary>
    public class ContributeLogPaths
    {
        private static readonly ContributeLogPaths instance = new ContributeLogPaths();

        private readonly HashSet<string> logPaths = new HashSet<string>();
        private bool listening;

        public static ContributeLogPaths Instance
        {
            get { return instance; }
        }

        public static void registerEventListener(string sandbox)
        {
            instance.Contribute(sandbox);
        }

        public static void registerIFSEventListener()
        {
            lock (instance.logPaths)
            {
                if (instance.listening)
                {
                    return;
                }
                instance.listening = true;
            }
            FilesystemEventMediator.DefaultInstance.SandboxConnected += (sender, e) => instance.Contribute(e.Sandbox);
        }

        private void Contribute(string sandbox)
        {
            string logPath = Path.Combine(sandbox, SandboxUtil.METADATA_FOLDER);
            lock (logPaths)
            {
                if (!logPaths.Add(logPath))
                {
                    return;
                }
            }
            RTCTrace.Msg(TraceLevel.Info, "SCM daemon log path of the sandbox " + sandbox + ": " + logPath);
        }
    }
}
