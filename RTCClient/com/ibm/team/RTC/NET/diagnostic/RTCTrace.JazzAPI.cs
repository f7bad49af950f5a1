/*
 * Writes timestamped diagnostic lines for the executing assembly to System.Diagnostics.Trace. The
 * static constructor builds a TraceSwitch named after the assembly and copies a timestamp from
 * Logger.DefaultInstance. Exception writes every time, while both Msg overloads write only when
 * the requested level passes this switch or the logger's last known switch, or is Error. Each
 * line's category is the local time followed by the assembly's short name.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
   internal class RTCTrace
   {
       private static readonly string switchName;
       private static readonly AssemblyName assemblyName;
       private static readonly TraceSwitch swich;

       public static string Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }
       
        static RTCTrace()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            assemblyName = a.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            // TraceSwitch reads its level from application configuration under this name; for an
            // assembly named Foo the switch is FooTraceLevel.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once at type initialization; later changes on the logger are not picked up
            // unless this property is set again.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            string now = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string timeStamp = now + " " + assemblyName.Name;
            string line = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType(), ex.Message, ex.StackTrace);
            // No switch is consulted, so exceptions reach the trace listeners at any configured
            // level.
            Trace.WriteLine(line, timeStamp);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string now = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string timeStamp = now + " " + assemblyName.Name;
            // Passes if either switch is at or above the level, and Error always passes; with this
            // switch at Warning and the logger's at Off, Info is dropped but Warning and Error are
            // written.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, timeStamp);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string now = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string timeStamp = now + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, timeStamp);
        }
    }
}
