//+++++++++++++++++++++++++++++++++++
//++++++++ AdminConsoleManager ++++++++
//+++++++++++++++++++++++++++++++++++

using System;
using System.Diagnostics;
using com.ibm.team.explorer.admin;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.extensions.@namespace {
  /// <summary>
  /// Lazily created process-wide singleton that owns one startup view.
  /// </summary>
  class AdminConsoleManager {
    private static object lockObj = new object();
    private static AdminConsoleManager instance;
    private RTCStartupView startupView;

    public RTCStartupView StartupView{
      get { return startupView; }
      set {startupView = value;}
    }

    public static AdminConsoleManager DefaultInstance {
      get {
        // Double-checked locking: the outer check avoids taking the lock once created, and the
        // inner check keeps two racing threads from both constructing an instance.
        if (instance == null) {
          lock (lockObj) {
            if (instance == null)
              instance = new AdminConsoleManager();
          }
        }
        return instance;
      }
    }



    /// <summary>
    /// If the view cannot be built, the error is traced and StartupView stays null, so callers must
    /// check it.
    /// </summary>
    internal AdminConsoleManager() {
      try {
        StartupView = new RTCStartupView();
      } catch (Exception e) {
        RTCTrace.Msg(TraceLevel.Error, "WinRTCTrayManager: Error creating tray icon " + e);
      }
    }

  }
}
