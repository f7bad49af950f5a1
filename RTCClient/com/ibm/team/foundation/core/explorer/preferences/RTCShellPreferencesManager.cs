using System;
using System.Diagnostics;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.explorer.preferences
{
    /// <summary>
    /// Reads the shell preferences from the user's preferences file once and hands out the same
    /// objects; the Store methods write a changed section back.
    /// </summary>
    public class RTCShellPreferencesManager
    {
        public const string PREFERENCES_FILE = "RTCShellPreferences.xml";
        private const string ROOT_TAG = "shellPreferences";

        private static readonly object instanceLock = new object();
        private static RTCShellPreferencesManager defaultInstance;

        private readonly object prefsLock = new object();
        private readonly UserPreferences store;
        private readonly ShellPreferences shellPreferences = new ShellPreferences();

        /// <param name="fileName">the preferences file; a relative name is taken in the user's application data</param>
        public RTCShellPreferencesManager(string fileName)
        {
            store = UserPreferences.GetCurrentPreferences(fileName, ROOT_TAG);
            Read(SourceControlPreferences.TAG, shellPreferences.SourceControlPreferences.Read);
            Read(CheckInPoliciesPreferences.TAG, shellPreferences.CheckInPoliciesPreferences.Read);
            Read(GeneralPreferences.TAG, shellPreferences.GeneralPreferences.Read);
            Read(RTCShellModePreferences.TAG, shellPreferences.RTCShellModePreferences.Read);
        }

        public static RTCShellPreferencesManager DefaultInstance
        {
            get
            {
                lock (instanceLock)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new RTCShellPreferencesManager(PREFERENCES_FILE);
                    }
                    return defaultInstance;
                }
            }
        }

        public ShellPreferences GetShellPreferences()
        {
            return shellPreferences;
        }

        public SourceControlPreferences GetSourceControlPreferences()
        {
            return shellPreferences.SourceControlPreferences;
        }

        public GeneralPreferences GetGeneralPreferences()
        {
            return shellPreferences.GeneralPreferences;
        }

        public RTCShellModePreferences GetRTCShellModePreferences()
        {
            return shellPreferences.RTCShellModePreferences;
        }

        public void StoreSourceControlPreferences()
        {
            lock (prefsLock)
            {
                store.UpdatePreference(shellPreferences.SourceControlPreferences.Write());
                store.Save();
                RTCTrace.Msg(TraceLevel.Info, "RTCShellPreferencesManager: stored the source control preferences");
            }
        }

        private void Read(string tag, Action<UserPreference> read)
        {
            UserPreference p = store.GetPreferences(tag, tag);
            if (p != null)
            {
                read(p);
            }
        }
    }
}
