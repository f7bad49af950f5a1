/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, using one TraceSwitch per
 * assembly that the static constructor creates before any member is used. A message is written
 * when this switch or the shared Logger's last known switch is at or above the requested level.
 * Error messages are always written, and exceptions are written with no level check. Each line's
 * category is the local time plus the assembly's short name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Reflection;

using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    internal class RTCTrace
    {
        /// <summary>
        /// Copied from the shared Logger once, when the class is first used, so later changes to
        /// the Logger's Timestamp do not show up here.
        /// </summary>
        public static String Timestamp { get; set; }

        private static readonly String switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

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
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            assemblyName = thisAssembly.GetName();

            // The switch name is the assembly short name plus "TraceLevel", so its level can be
            // set under that name; for example, an assembly named Foo reads the switch
            // "FooTraceLevel".
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);

            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        /// <summary>
        /// Always writes, whatever either switch level is, putting the exception type, message and
        /// stack trace on one line.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            var dt = DateTime.Now;
            var dStr = dt.ToString("MM/dd/yyyy HH:mm:ss");
            String finalString = dStr + " " + assemblyName.Name;
            String helperString = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(helperString, finalString);
        }


        /// <summary>
        /// Levels compare as numbers: with this switch at Warning, Info and Verbose messages are
        /// dropped unless the Logger's switch allows them, while Error passes even when both
        /// switches are Off.
        /// </summary>
        internal static void Msg(TraceLevel level, String s)
        {
            var dt = DateTime.Now;
            var dStr = dt.ToString("MM/dd/yyyy HH:mm:ss");
            String finalString = dStr + " " + assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level) || 
                (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || 
                (level == TraceLevel.Error),
                s, finalString);
        }

        /// <summary>
        /// Uses the same filter as the string overload, but hands the object itself to
        /// Trace.WriteLineIf.
        /// </summary>
        internal static void Msg(TraceLevel level, Object o)
        {
            var dt = DateTime.Now;
            var dStr = dt.ToString("MM/dd/yyyy HH:mm:ss");
            String finalString = dStr + " " + assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level) || 
                (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || 
                (level == TraceLevel.Error),
                o, finalString);
        }
    }
}
