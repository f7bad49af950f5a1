using System;
using System.Diagnostics;

namespace com.ibm.team.foundation.core.tracing
{
    /// <summary>
    /// The process wide trace settings that every assembly's RTCTrace consults:
    /// the switch "RTCTraceLevel" of the configuration file and the time stamp format.
    /// </summary>
    public class Logger
    {
        private static readonly object instanceLock = new object();
        private static Logger defaultInstance;

        private Logger()
        {
            LastKnownTraceSwitch = new TraceSwitch("RTCTraceLevel", "The switch for all RTC assemblies");
            Timestamp = "MM/dd/yyyy HH:mm:ss";
        }

        public static Logger DefaultInstance
        {
            get
            {
                lock (instanceLock)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new Logger();
                    }
                    return defaultInstance;
                }
            }
        }

        public TraceSwitch LastKnownTraceSwitch { get; private set; }

        public string Timestamp { get; set; }
    }
}
