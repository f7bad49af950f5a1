using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.foundation.core.explorer.preferences
{
    /// <summary>
    /// Whether the shell runs the basic client (work areas only) or the full source control client.
    /// </summary>
    public class RTCShellModePreferences
    {
        internal const string TAG = "shellMode";

        public bool IsBasicMode { get; set; }

        internal void Read(UserPreference p)
        {
            IsBasicMode = ShellPreferences.ReadBool(p, "IsBasicMode", IsBasicMode);
        }
    }
}
