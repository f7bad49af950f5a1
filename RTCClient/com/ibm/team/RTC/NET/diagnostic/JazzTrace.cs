using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace com.ibm.team.RTC.NET.diagnostic {
	/// <summary>
	/// The trace class
	/// </summary>
	internal class RTCTrace
	{
		/// <summary>
		/// Name used for traci switch
		/// </summary>
		static readonly string switchName;
		static readonly System.Reflection.AssemblyName assemblyName;
		/// <summary>
		/// The traceswitch used for NRF rtc.net
		/// </summary>
		static readonly System.Diagnostics.TraceSwitch swich;

		/// <summary>
		/// The timestamp used in the outputer, taken from the logger
		/// </summary>
		public static string Timestamp { get; set; }

		/// <summary>
		/// The switch is static, so setting this changes the level for every caller in the assembly
		/// from then on.
		/// </summary>
		internal static System.Diagnostics.TraceLevel AssemblyTraceLevel
		{
			get { return swich.Level; }
			set { swich.Level = value; }
		}

		/// <summary>
		/// Runs once before first use. The assembly name must be read first, because both the
		/// switch name and the trace category are built from it.
		/// </summary>
		static RTCTrace()
		{
			Assembly me = Assembly.GetExecutingAssembly();
			assemblyName = me.GetName();
			// The switch name is the assembly's simple name plus "TraceLevel". Any configuration
			// entry that sets this assembly's level has to use exactly that name.
			switchName = assemblyName.Name + "TraceLevel";
			swich = new System.Diagnostics.TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
			Timestamp = com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.Timestamp;
			
		}
	/// <summary>
	/// Exception assembly tracer
	/// </summary>
	/// <param name="ex"></param>
	internal static void Exception(Exception ex)
	{
            // Written whatever the switch levels are. ex must not be null, since its type and
            // message are read.
            String timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String traceSource = timestamp + " " + assemblyName.Name; 
    		String msg = String.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace); 
		System.Diagnostics.Trace.WriteLine(msg,traceSource);
	}
		/// <summary>
		/// Generic assembly tracer for rtc .NET source
		/// </summary>
		/// <param name="level"></param>
		/// <param name="s"></param>
		internal static void Msg(System.Diagnostics.TraceLevel level, string s)
		{
            // The category is the local time ("MM/dd/yyyy HH:mm:ss") plus the assembly name. The
            // text is written if either switch allows the level. Errors are written even when both
            // switches are lower.
            String timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String traceSource = timestamp + " " + assemblyName.Name;
			// Trace follows the 'less specific' condition rule
			System.Diagnostics.Trace.WriteLineIf(swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, traceSource); 
		}
		/// <summary>
		/// Generic assembly tracer for rtc .NET source
		/// </summary>
		/// <param name="level"></param>
		/// <param name="o"></param>
		internal static void Msg(System.Diagnostics.TraceLevel level, object o)
		{
            // Same gating as the string overload. The object is written through
            // Trace.WriteLineIf's object overload.
            String timestamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            String traceSource = timestamp + " " + assemblyName.Name; 
			// Trace follows the 'less specific' condition rule
			System.Diagnostics.Trace.WriteLineIf(swich.Level >= level || com.ibm.team.foundation.core.tracing.Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, traceSource); 
		}
	}
}
