/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, each prefixed with the time and
 * the executing assembly's name. The static constructor creates a TraceSwitch named after the
 * assembly plus "TraceLevel", so its level can come from configuration. Msg writes only when the
 * given level passes this switch or the logger's last known switch, or is Error. Exception writes
 * with no level check.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        private static readonly string switchName;
        

        //Get the assembly name. If you want to modify the value on the fly use 
        // the compiled version. Changes will be ignored. 
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;
        public static string Timestamp { get; set; }
        /// <summary>
        /// Setting this changes the switch at runtime, so later Msg calls use the new level.
        /// </summary>
        internal static TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }
        /// <summary>
        /// Has no level check, so every call writes the exception type, message and stack trace.
        /// </summary>
        internal static void Exception(Exception ex)
        {
            String tsString = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String prefix = tsString + " " + assemblyName.Name;
            String message;
            message = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(message, prefix);
        }
        internal static void Msg(TraceLevel level, String s)
        {
            String tsString = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String prefix = tsString + " " + assemblyName.Name;
            // TraceLevel runs Off=0 up to Verbose=4. With this switch at Warning and the logger's
            // at Off, Msg(Info) is skipped and Msg(Warning) is written; Msg(Error) is written even
            // when both switches are Off.
            Trace.WriteLineIf(((swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error)), s, prefix);
                       
        }
        
        internal static void Msg(TraceLevel level, object o)
        {
            String tsString = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String prefix = tsString + " " + assemblyName.Name;
            Trace.WriteLineIf(((swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error)), o, prefix);
        }
        
        
        static RTCTrace()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            assemblyName = asm.GetName();

            //Name of the switch is the thisAssemblyName + TraceLevel
            switchName = assemblyName.Name + "TraceLevel";

            //Get the trace level from the config file.
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once at type initialization, so later changes to the logger's Timestamp are
            // not seen here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }       

    }
}
