/*
 * Writes timestamped diagnostic messages for the executing assembly through
 * System.Diagnostics.Trace. A static constructor builds a TraceSwitch named after the assembly.
 * The Msg overloads write only when that switch, the shared Logger's last known switch, or an
 * Error level allows it. Exception writes with no level check.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        static readonly String switchName;
        static readonly AssemblyName assemblyName;
        static readonly TraceSwitch swich;

        public static String Timestamp { get; set; }

        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        /// <summary>
        /// Runs once before any member is used, so assemblyName and swich are set before Exception
        /// or Msg read them. The switch name is the assembly's simple name followed by TraceLevel.
        /// </summary>
        static RTCTrace()
        {
            Assembly clientAssembly = Assembly.GetExecutingAssembly();
            assemblyName = clientAssembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly"+assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            string t = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string com = t + " " + assemblyName.Name;
            // The message carries the exception's type name, message and stack trace. The category
            // is the timestamp followed by the assembly name.
            string rm = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            System.Diagnostics.Trace.WriteLine(rm, com);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string t = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string com = t + " " + assemblyName.Name;
            
            // Levels compare as integers, from Off (0) up to Verbose (4). With swich at Warning
            // (2), an Info (3) message is written only if the Logger switch is Info or higher.
            // Error messages are written whatever either switch says.
            System.Diagnostics.Trace.WriteLineIf((((int)swich.Level) >= ((int)level) || ((int)Logger.DefaultInstance.LastKnownTraceSwitch.Level) >= ((int)level) || level==TraceLevel.Error), s, com);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string t = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string com = t + " " + assemblyName.Name;
            
            System.Diagnostics.Trace.WriteLineIf((((int)swich.Level) >= ((int)level) || ((int)Logger.DefaultInstance.LastKnownTraceSwitch.Level) >= ((int)level) || level == TraceLevel.Error), o, com);
        }
    }
}
