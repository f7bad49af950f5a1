/*
 * Writes timestamped trace lines tagged with the executing assembly's name, filtered by a
 * per-assembly TraceSwitch. The static constructor runs before any member is used, so Msg and
 * Exception can rely on assemblyName and swich being set. Msg writes when either this switch or
 * the logger's last known switch allows the level, and always writes errors, while Exception
 * writes with no level check.
 */
namespace com.ibm.team.RTC.NET.diagnostic {
	using System;
	using System.Diagnostics;
	using System.Reflection;
	using com.ibm.team.foundation.core.tracing;

	class RTCTrace {
		static readonly String switchName;
		static readonly AssemblyName assemblyName;
		static readonly TraceSwitch swich;

		public static string Timestamp { get; set; }
		internal static TraceLevel AssemblyTraceLevel {
			get {
				return swich.Level;
			}
			set {
				swich.Level = value;
			}
		}

		static RTCTrace(){
			Assembly asem;
			asem = Assembly.GetExecutingAssembly();
			assemblyName = asem.GetName();
			switchName = assemblyName.Name + "TraceLevel";
			// The switch name is the assembly's simple name plus "TraceLevel", so an assembly
			// named Foo is controlled by a switch named FooTraceLevel.
			swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
			Timestamp = Logger.DefaultInstance.Timestamp;
		}

		internal static void Exception( Exception ex) {
			var dtNow = System.DateTime.Now;
			string ts = dtNow.ToString ("MM/dd/yyyy HH:mm:ss");
			string sTag = ts + " " + assemblyName.Name;
			string s;
			s = String.Format ("Exception {0} occurred; Message: {1}; Stack Trace: {2}", ex.GetType().ToString(), ex.Message, ex.StackTrace);
			Trace.WriteLine(s, sTag);
		}

		internal static void Msg ( TraceLevel level, String s ) {
			var dtNow = System.DateTime.Now;
			string ts = dtNow.ToString ("MM/dd/yyyy HH:mm:ss");
			string sTag = ts + " " + assemblyName.Name;
			// TraceLevel rises from Off to Verbose, so a switch set to Warning passes Error and
			// Warning messages but not Info.
			Trace.WriteLineIf( (swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), s, sTag);
		}

		internal static void Msg ( TraceLevel level, Object o) {
			var dtNow = System.DateTime.Now;
			string ts = dtNow.ToString ("MM/dd/yyyy HH:mm:ss");
			string sTag = ts + " " + assemblyName.Name;
			Trace.WriteLineIf( (swich.Level >= level) || (Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level) || (level == TraceLevel.Error), o, sTag);
		}
	}
}
