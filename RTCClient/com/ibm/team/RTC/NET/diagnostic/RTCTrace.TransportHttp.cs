using System;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
    /// <summary>
	/// Helper class to help with debugging and tracing.  This class writes
	/// messages to the trace output based on the Diagnostics.TraceSwitch
	/// in the current assembly configuration file, where the name of the switch
	/// is the assembly_name + "TraceLevel".  For example, if the assembly name
	/// were "trace.exe" then the TraceSwitch name would need to be "trace.exeTraceLevel". The
	/// configuration file would look like:
	///  &lt;system.diagnostics&gt;
    ///  &lt;switches&gt;
    ///  &lt;add name="trace.exeTraceLevel" value="3" /&gt;
    ///     &lt;/switches&gt;
	///  &lt;/system.diagnostics&gt;
	/// To turn off all debug output set the above value to 0.
	/// For more information about using traces, please take a look at Microsoft's
	/// documentation for System.Diagnostics.Trace and System.Diagnostics.TraceSwitch
	/// </summary>
	internal class RTCTrace
    {
        private static readonly string switchName;
        private static readonly AssemblyName assemblyName;
        private static readonly TraceSwitch swich;

        /// <summary>
        /// The timestamp string
        /// </summary>
        public static string Timestamp { get; set; }

        /// <summary>
        /// return the assembly trace level
        /// </summary>
        internal static System.Diagnostics.TraceLevel AssemblyTraceLevel
        {
            get
            {
                return swich.Level;
            }
            set
            {
                // This replaces the level read from the configuration file for every later call in
                // the process.
                swich.Level = value;
            }
        }

        /// <summary>
        /// Static constructor. Sets up the trace switch for the executing assembly
        /// and takes the timestamp from the default logger.
        /// </summary>
        static RTCTrace()
        {
            // determine the assembly name that's calling this class
            //    this will be what's used to format the output trace statements
            Assembly assem = Assembly.GetExecutingAssembly();
            // GetExecutingAssembly returns the assembly that contains RTCTrace, so the switch name
            // depends on that assembly, not on the caller's.
            assemblyName = assem.GetName();
            // Switch name is name of trace.exe + TraceLevel, like trace.exeTraceLevel
            switchName = assemblyName.Name + "TraceLevel";
            swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
            // The timestamp is read once, when the type is initialised. Later changes on the
            // logger are not picked up here.
            Timestamp = Logger.DefaultInstance.Timestamp;
        }

		/// <summary>
		/// write the details of an exception out in one call
		/// </summary>
		/// <param name="ex">Exception</param>
		internal static void Exception(Exception ex)
		{
            string date = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string myCategory = date + " " + assemblyName.Name;

            // This path checks no switch, so exceptions are always written. A null ex throws here.
            string s = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
            Trace.WriteLine(s, myCategory);
		}

		/// <summary>
        /// Output a string to the trace based on the trace switch in the config file.
		/// If TRACE is set to 0 in the config file, no message will be written.
		/// </summary>
        /// <param name="level">TraceLevel</param>
		/// <param name="s">A string containing an error or debug message.</param>
        internal static void Msg(TraceLevel level, string s)
        {
            string date = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string myCategory = date + " " + assemblyName.Name;

            // A message is written when either this assembly's switch or the logger's last known
            // switch allows its level. Error messages are always written, even when both switches
            // are at 0.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, myCategory);
        }

        internal static void Msg(TraceLevel level, object o)
        {
            string date = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            string myCategory = date + " " + assemblyName.Name;

            // Same rule as the string overload. The object is formatted by the trace listeners.
            Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, myCategory);
        }
    }
}
