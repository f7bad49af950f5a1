/*
 * Writes trace lines headed by the local time and the executing assembly's name. A static
 * constructor builds a TraceSwitch for that assembly before any member is used. Msg writes only
 * when the message level passes this switch or the Logger's last known switch, and always writes
 * Error messages; Exception writes regardless of any switch.
 */
namespace com.ibm.team.RTC.NET.diagnostic
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using com.ibm.team.foundation.core.tracing;
    internal class RTCTrace
    {
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly System.Diagnostics.TraceSwitch swich;

        public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        static RTCTrace()
        {
            Assembly executingAssemblyName = Assembly.GetExecutingAssembly();
            assemblyName = executingAssemblyName.GetName();
            // For an assembly named Foo the switch is named FooTraceLevel, which is the name
            // configuration must use to set its level.
            switchName = assemblyName.Name + "TraceLevel";
            swich = new System.Diagnostics.TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once at type initialization, so later changes to the Logger's Timestamp are
            // not seen here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            string timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string heading = timestamp + " " + assemblyName.Name;
            string st = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            System.Diagnostics.Trace.WriteLine(st, heading);
        }

        internal static void Msg(System.Diagnostics.TraceLevel level, string s)
        {
            string timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string heading = timestamp + " " + assemblyName.Name;
            // Example: with this switch at Warning (2) and the Logger switch Off (0), an Info (3)
            // message is dropped but an Error (1) message is written.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == System.Diagnostics.TraceLevel.Error, s, heading);
        }

        internal static void Msg(System.Diagnostics.TraceLevel level, object o)
        {
            string timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string heading = timestamp + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == System.Diagnostics.TraceLevel.Error, o, heading);
        }

    }
}
