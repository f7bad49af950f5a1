/*
 * Writes timestamped trace lines for the executing assembly through System.Diagnostics.Trace,
 * filtered by a per-assembly TraceSwitch. The static constructor builds that switch and copies the
 * logger's timestamp before any member runs. Msg writes only when IsEnabled allows the level,
 * while Exception always writes. Defining TRACE here keeps the Trace calls compiled in even
 * without a project-wide TRACE symbol.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        private const string TIME_FORMAT = "MM/dd/yyyy HH:mm:ss";

        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        public static string Timestamp
        {
            get;
            set;
        }

        internal static TraceLevel AssemblyTraceLevel
        {
            get
            {
                return swich.Level;
            }
            set
            {
                swich.Level = value;
            }
        }

        static RTCTrace()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            // For an assembly named Foo the switch is "FooTraceLevel", so a config entry with that
            // name sets its level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Writes with no level check, so exceptions are traced even when the switch is Off.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            // The category prefixes each line with the local time and the short assembly name.
            string category = DateTime.Now.ToString(TIME_FORMAT) + " " + assemblyName.Name;
            string message = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, category);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string category = DateTime.Now.ToString(TIME_FORMAT) + " " + assemblyName.Name;
            Trace.WriteLineIf(IsEnabled(level), s, category);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string category = DateTime.Now.ToString(TIME_FORMAT) + " " + assemblyName.Name;
            Trace.WriteLineIf(IsEnabled(level), o, category);
        }

        private static bool IsEnabled(TraceLevel level)
        {
            // Either switch can enable a level; Error messages always pass, even when both
            // switches are Off.
            return swich.Level >= level
                || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level
                || level == TraceLevel.Error;
        }
    }
}
