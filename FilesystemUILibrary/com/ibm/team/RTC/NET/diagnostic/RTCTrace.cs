/*
 * Writes diagnostic lines through System.Diagnostics.Trace, each tagged with a category made of
 * the current local time and the executing assembly's short name. The static constructor runs once
 * before any member is used: it builds a TraceSwitch named after the assembly name plus
 * "TraceLevel" and copies the logger's Timestamp. Msg writes only when the level passes this
 * switch or the logger's last known switch, or is Error. Exception writes on every call, whatever
 * the switches say.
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
        private static readonly AssemblyName assemblyName;
        /// <summary>
        /// Built once in the static constructor. Msg compares against its Level, and
        /// AssemblyTraceLevel reads and writes that Level, so raising it at run time lets more
        /// messages from this assembly through.
        /// </summary>
        private static readonly TraceSwitch swich;
        public static string Timestamp { get; set; }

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
            // Grab the version information from the assembly
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();

            // The trace switch name that we are going to use
            switchName = assemblyName.Name + "TraceLevel";
            // Make a default trace switch
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // get the logger's time stamp
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

        internal static void Exception(Exception ex)
        {
            // Local time as month/day/year with 24-hour clock, taken fresh on each call and joined
            // with the assembly name into the category that listeners print beside the message.
            string time = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = time + " " + assemblyName.Name;
            string msg = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(),
               ex.Message, ex.StackTrace);
            Trace.WriteLine(msg, category);
        }

        internal static void Msg(TraceLevel level, string s)
        {

            string time = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = time +" "+ assemblyName.Name;
            // TraceLevel runs Off=0, Error=1, Warning=2, Info=3, Verbose=4. Take this switch at
            // Warning and the logger's at Off: Info (3) fails both checks and is dropped, while
            // Warning passes. Error passes even when both switches are Off.
            Trace.WriteLineIf((swich.Level >= level) ||
                              (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) ||
                              (level == TraceLevel.Error), s, category);
        }


        internal static void Msg(TraceLevel level, object o)
        {
            string time = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string category = time + " " + assemblyName.Name;
            Trace.WriteLineIf((swich.Level >= level) ||
                              (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) ||
                              (level == TraceLevel.Error), o, category);
        }


    }
}
