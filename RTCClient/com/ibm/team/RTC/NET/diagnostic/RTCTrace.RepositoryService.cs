using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
    /// The utility class use TRACE feature provided by .net to trace rtc client messages.
    /// </summary>
    class RTCTrace
    {
        /// <summary>
        /// Configuration key for the switch: the assembly name plus "TraceLevel", so an assembly
        /// named Foo reads the switch named "FooTraceLevel".
        /// </summary>
        private static readonly String switchName;

        private static readonly AssemblyName assemblyName;

        private static readonly TraceSwitch swich;

        /// <summary>
        /// Set or get the time stamp .
        /// </summary>
        public static string Timestamp { get; set; }

        /// <summary>
        /// Initialize the TIMESTAMP and AssemblyTraceLevel based on the RTC.NET.diagnostic.exe.config file settings.
        /// User can chagne it in the config file.
        /// </summary>
        static RTCTrace()
        {
            // Uses the assembly holding this class, so every message and the switch name carry
            // this assembly's name.
            Assembly assembly = Assembly.GetExecutingAssembly();
            assemblyName = assembly.GetName();
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // Copied once when the type is first used; later changes to the logger's timestamp are
            // not picked up here.
            Timestamp = Logger.DefaultInstance.Timestamp;

        }

        /// <summary>
        /// Changing this at run time affects every later Msg call in this assembly.
        /// </summary>
        internal static System.Diagnostics.TraceLevel AssemblyTraceLevel
        {
            get { return swich.Level; }
            set { swich.Level = value; }
        }

        /// <summary>
        /// Writes the trace outputs for the passed in exceptions in the form of 
        /// timestamp name of the assembly exception name exception message stack trace
        /// </summary>
        internal static void Exception(Exception ex)
        {
            // The "/" in this format is the culture's date separator, so the text can vary by
            // locale.
            string date = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String fullname = date + " " + assemblyName.Name;
            string eMsg = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            // Always written, with no switch check; the date and assembly name become the trace
            // category.
            Trace.WriteLine(eMsg, fullname);
        }

        /// <summary>
        /// Writes a trace message for the passed in string if the message debug level is less than or equal to the set switch level
        /// </summary>
        internal static void Msg(TraceLevel level, String s)
        {
            string date = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"); 
            String fullname = date + " " + assemblyName.Name;
            // Written when either this switch or the logger's last known switch reaches the level;
            // Error messages are written even with both switches Off.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, fullname);
        }

        /// <summary>
        /// Writes a trace message for the passed in object if the message debug level is less than or equal to the set switch level
        /// </summary>
        internal static void Msg(TraceLevel level, Object o)
        {
            string date = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String fullname = date + " " + assemblyName.Name;
            // Same rule as the string overload; the object is written through its ToString.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, fullname);
        }
    }   

}
