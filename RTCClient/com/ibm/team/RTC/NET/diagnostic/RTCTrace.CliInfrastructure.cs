/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, using "timestamp assemblyName"
 * as the category. The static constructor builds one TraceSwitch named after the executing
 * assembly and copies the Logger's Timestamp. The two Msg overloads write only when the level
 * passes one of three gates: this switch, the Logger's last known switch, or the level being
 * Error. Exception writes without any level check. AssemblyTraceLevel lets callers read or change
 * this switch at runtime.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /**
     * This class provides a trace API and switch management for Assembly level tracing.
     * 
     *   RTCTrace.Msg will log when the Assembly switch level >= level ||
     *   the logger's last known switch level >= level || level is Error
     */
    class RTCTrace
    {

        private static readonly string switchName = null;

        private static readonly AssemblyName assemblyName;

        public static string Timestamp { get; set; }


        private static readonly TraceSwitch swich;
       
        static RTCTrace()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            // For example, an assembly named RTCClient gets the switch name "RTCClientTraceLevel".
            // A TraceSwitch looks for its starting level in the application configuration under
            // this name.
            switchName = assemblyName.Name + @"TraceLevel";

            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = Logger.DefaultInstance.Timestamp;
        }


        internal static void Exception(System.Exception ex)
        {
            string timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string handle = timestamp + " " + assemblyName.Name;

            // The message holds the runtime type name, the message and the stack trace. The stack
            // trace is empty for an exception that was never thrown.
            String msg = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", 
                ex.GetType().ToString(), ex.Message,  ex.StackTrace);

            Trace.WriteLine(msg, handle);
        }

        internal static void Msg(TraceLevel level, String s)
        {
            string timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string handle = timestamp + " " + assemblyName.Name;

            // A line is written if any one condition holds, since TraceLevel runs Off=0, Error=1,
            // Warning=2, Info=3, Verbose=4. Asking for Verbose with this switch at Warning and the
            // Logger's at Info writes nothing. Asking for Error writes even when both switches are
            // Off.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level  >= level || level == TraceLevel.Error, s, handle);
        }

        /// <summary>
        /// Trace an object
        /// </summary>
        internal static void Msg(TraceLevel level, object o)
        {
            string timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string handle = timestamp + " " + assemblyName.Name;

            // The gate is the same as in the string overload; WriteLineIf writes the object's
            // ToString text.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, handle);
        }

        internal static TraceLevel AssemblyTraceLevel
        {
            get
            {
                return swich.Level;
            }

            set
            {
                // This changes only the assembly switch, so the Logger's switch can still let
                // messages through.
                swich.Level = value;
            }
        }



    }
}
