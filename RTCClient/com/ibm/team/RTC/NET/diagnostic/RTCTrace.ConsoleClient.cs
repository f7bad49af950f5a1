/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, using the executing assembly's
 * name as the category. The static constructor builds a TraceSwitch named after that assembly and
 * copies a timestamp from the shared Logger instance. The Msg overloads filter by that switch or
 * the Logger's last known switch, while Exception writes unconditionally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        private static readonly string switchName = null;
        private static readonly AssemblyName assemblyName = null;

        private static readonly TraceSwitch swich = null;

        /// <summary>
        /// Changing this level affects only later Msg filtering; the Logger's switch can still let
        /// a message through.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel { get { return swich.Level; } set { swich.Level = value; } }

        public static string Timestamp { get; set; }

        static RTCTrace()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            assemblyName = a.GetName();

            // An assembly named Foo reads its level from a switch called FooTraceLevel.
            switchName = (assemblyName.Name) + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Neither switch is checked, so the type, message and stack trace are always written.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            string dateTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = dateTime + " " + assemblyName.Name;

            string s = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(s, category);
        }

        internal static void Msg(TraceLevel level, string s)
        {
            string dateTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = dateTime + " " + assemblyName.Name;
            // A Warning call is written if either switch is at Warning or Info or higher; Error
            // calls pass even when both switches are Off.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, category);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string dateTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = dateTime + " " + assemblyName.Name;
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, category);
        }

    }
}
