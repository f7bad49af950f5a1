//+++++++++++++++++++++++++++
//++++++++ RTCTrace ++++++++
//+++++++++++++++++++++++++++
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using com.ibm.team.foundation.core.tracing;

namespace com.ibm.team.RTC.NET.diagnostic
{
  /// <summary>
  /// Writes trace lines prefixed with a month/day/year 24-hour time and the executing assembly's
  /// short name through System.Diagnostics.Trace; Msg filters by level, while Exception writes
  /// unconditionally.
  /// </summary>
  class RTCTrace
  {
    //------------------------------------------------------
    // TimeStamp for the trace
    //------------------------------------------------------
    public static string Timestamp { get; set; }

    /// <summary>
    /// Name of the switch that application configuration can use to set this assembly's level; it
    /// is the assembly short name with "TraceLevel" appended.
    /// </summary>
    private static readonly string switchName;
    private static readonly AssemblyName assemblyName;
    private static readonly TraceSwitch swich;
    internal static TraceLevel AssemblyTraceLevel { get { return swich.Level; } set { swich.Level = value; } }

    /// <summary>
    /// Runs once before the first member is used, so Timestamp holds the Logger value taken at that
    /// moment and is not refreshed later.
    /// </summary>
    static RTCTrace()
    {
      Assembly assembly = Assembly.GetExecutingAssembly();
      assemblyName = assembly.GetName();

      switchName = assemblyName.Name + "TraceLevel";

      swich = new TraceSwitch(switchName, "The Switch for assemly" + assemblyName.FullName);
      Timestamp = Logger.DefaultInstance.Timestamp;
    }

    internal static void Exception(Exception ex)
    {

      string t = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
      string prefix = t + " " + assemblyName.Name;

      string message = string.Format("Exception {0} occurred; Message: {1}; Stack Trace: {2}",
                                      ex.GetType().ToString(), ex.Message, ex.StackTrace);
      // No switch is consulted here, so exceptions are written even when both switches are Off.
      Trace.WriteLine(message, prefix);
    }

    internal static void Msg(TraceLevel level, string s)
    {
      string t = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
      string prefix = t + " " + assemblyName.Name;

      // Writes when either this assembly's switch or the Logger's last known switch is at least as
      // verbose as level, and Error always passes; e.g. with TraceLevel values Off 0 to Verbose 4,
      // an Info (3) message under a local Warning (2) switch is still written if the Logger switch
      // is Info.
      Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, s, prefix);
    }
    /// <summary>
    /// Same filter as the string overload; the object's ToString output becomes the message.
    /// </summary>
    internal static void Msg(TraceLevel level, object o)
    {
      string t = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
      string prefix = t + " " + assemblyName.Name;

      Trace.WriteLineIf(swich.Level >= level || Logger.DefaultInstance.LastKnownTraceSwitch.Level >= level || level == TraceLevel.Error, o, prefix);
    }
  }
}
