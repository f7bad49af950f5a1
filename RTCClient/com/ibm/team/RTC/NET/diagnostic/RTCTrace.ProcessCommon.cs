/*
 * Writes timestamped diagnostic lines for this assembly through System.Diagnostics.Trace, and
 * defines TRACE so those conditional Trace calls stay compiled in this file. The static
 * constructor builds a TraceSwitch named after the executing assembly and copies the shared
 * logger's timestamp before any method runs. Msg writes only when the level passes this switch or
 * the shared logger's last known switch, or when the level is Error. Exception writes every time.
 */
#define TRACE
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;

using com.ibm.team.foundation.core.tracing;


namespace com.ibm.team.RTC.NET.diagnostic
{
    class RTCTrace
    {
        static readonly String switchName;
        static readonly AssemblyName assemblyName;
        static readonly TraceSwitch swich;
        public static string Timestamp { set; get; }

        internal static TraceLevel AssemblyTraceLevel {
            get {
                return swich.Level;
            }
            set {
                swich.Level = value;
            }
        }

        static RTCTrace()
        {
            Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            assemblyName = myAssembly.GetName();
            // For an assembly named Foo the switch is named FooTraceLevel, the name under which
            // TraceSwitch looks up its level in the application's configuration.
            switchName = assemblyName.Name.ToString() + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {   
            String timeStamp = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");                
            // The timestamp and assembly name are passed as the category argument, so listeners
            // print them ahead of the message text.
            String message = timeStamp + " " + assemblyName.Name;            
            string str = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(),ex.Message, ex.StackTrace);
            Trace.WriteLine(str, message);
        }

        internal static void Msg(TraceLevel level, String s)
        {
            String timeStamp = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String message = timeStamp + " " + assemblyName.Name ;
            // TraceLevel runs Off 0, Error 1, Warning 2, Info 3, Verbose 4. With this switch at
            // Warning and the logger switch Off, an Info message (3) fails both tests and is
            // dropped. An Error message is written even when both switches are Off.
            Trace.WriteLineIf(swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error,
                s, message); 
        }

        internal static void Msg(TraceLevel level, Object o)
        {
            String timeStamp = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String message = timeStamp + " " + assemblyName.Name;
            // Uses the same filter as the string overload, and the object is written through its
            // ToString.
            Trace.WriteLineIf(swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error,
                o, message);
        }
    }
}
