/*
 * Writes timestamped trace lines through System.Diagnostics.Trace, with the executing assembly's
 * name as the category. The static constructor builds a TraceSwitch named after that assembly
 * before any member runs, so Msg and Exception can rely on the switch and the name. Msg writes
 * when this switch or the logger's last known switch is at or above the requested level, and it
 * writes errors at every setting; Exception writes with no level check.
 */
using System.Reflection;
using System;
using System.Diagnostics;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
	internal class RTCTrace
	{
		private static string switchName;
		private static AssemblyName assemblyName;
		private static TraceSwitch swich;
		static RTCTrace()
		{
			Assembly callingAssembly = Assembly.GetExecutingAssembly();
			assemblyName = callingAssembly.GetName();
			switchName = assemblyName.Name + "TraceLevel";
			// For an assembly named Foo, the switch is named FooTraceLevel, which is the name
			// trace configuration must use to set its level.
			swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
			Timestamp = Logger.DefaultInstance.Timestamp;
		}

		/// <summary>
		/// set/get timestamp property for logging
		/// </summary>
		public static string Timestamp { get; set; }

		/// <summary>
		/// get/set the trace level of the assembly switch
		/// </summary>
		internal static TraceLevel AssemblyTraceLevel
		{
			get { return swich.Level; }
			set { swich.Level = value; }
		}

		// catch all functions whether you need to or not
		//	
		internal static void Exception(System.Exception ex)
		{
			string timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
			string category = timestamp + " " + assemblyName.Name;

			string traceLine = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
			Trace.WriteLine(traceLine, category);
		}

		internal static void Msg(TraceLevel level, string s)
		{
			string timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
			string category = timestamp + " " + assemblyName.Name;
			// TraceLevel runs Off, Error, Warning, Info, Verbose. With this switch at Warning and
			// the logger switch Off, an Info message is skipped while a Warning message is
			// written, and an Error message is written even if both switches are Off.
			Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, category);
		}

		internal static void Msg(TraceLevel level, object o)
		{
			string timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
			string category = timestamp + " " + assemblyName.Name;
			Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, category);
		}
	}
}
