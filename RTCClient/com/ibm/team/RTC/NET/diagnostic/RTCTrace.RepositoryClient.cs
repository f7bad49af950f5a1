using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// Static helper that writes timestamped lines to System.Diagnostics.Trace. Each line's
    /// category is the local time plus this assembly's simple name.
    /// </summary>
    class RTCTrace
    {
        static readonly string switchName;
        static readonly AssemblyName assemblyName;
        static readonly TraceSwitch swich;

        /// <summary>
        /// Retrieve the time stamp format configured in the logger log file
        /// </summary>
        public static string Timestamp { get; set; }

        /// <summary>
        /// This attribute caches the trace switch for the assembly and uses the known value when writing to the log.
        ///     
        /// rather then dynamically querying the value through the API it is stored as a value
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return RTCTrace.swich.Level; }
            // Changing the level here affects every later call in the process, since the switch is
            // static.
            set { RTCTrace.swich.Level = value; }
        }
        /// <summary>
        /// Static constructor to setup the debug switches for the assembly.
        /// </summary>
        static RTCTrace()
        {
            Assembly execAssembly = Assembly.GetExecutingAssembly();
            assemblyName = execAssembly.GetName();

            // For example, an assembly named RTCClient reads the switch "RTCClientTraceLevel" from
            // the application's diagnostics configuration.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // This is copied once at type initialization, so later changes to the logger's
            // timestamp are not seen here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Format the message and write the data out to the trace stream
        /// </summary>
        /// <param name="ex"></param>
        internal static void Exception(Exception ex)
        {
            string ts = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = ts + " " + assemblyName.Name;
            // A null ex throws here. A never-thrown exception has a null StackTrace, which formats
            // as empty.
            string errorMessage = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            // This writes unconditionally, ignoring both trace switches.
            System.Diagnostics.Trace.WriteLine(errorMessage, category);
        }

        /// <summary>
        /// Format the message and write the data out to the trace stream
        /// </summary>
        /// <param name="s"></param>
        internal static void Msg(TraceLevel level, String s)
        {
            // A message is written when either switch is at or above level, or when level is
            // Error. Off means nothing passes the switch test.
            string ts = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = ts + " " + assemblyName.Name;
            // Writing error messages using the RTCTrace.swich.Lever + Logger DefaultInstance don't seem to appear inside the Log.txt
            // Since we don't want to remove the other checks since are still required by other clients/tests
            // we'll log error messages regardless of the settings.
            System.Diagnostics.Trace.WriteLineIf(RTCTrace.swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error, s, category);
        }

        /// <summary>
        /// Format the message and write the data out to the trace stream
        /// </summary>
        /// <param name="o"></param>
        internal static void Msg(TraceLevel level, Object o)
        {
            string ts = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = ts + " " + assemblyName.Name;
            // Writing error messages using the RTCTrace.swich.Lever + Logger DefaultInstance don't seem to appear inside the Log.txt
            // Since we don't want to remove the other checks since are still required by other clients/tests
            // we'll log error messages regardless of the settings.
            System.Diagnostics.Trace.WriteLineIf(RTCTrace.swich.Level >= level ||
                Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level ||
                level == TraceLevel.Error, o, category);
        }

    }
}
