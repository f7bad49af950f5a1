using System.Globalization;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.foundation.core.explorer.preferences
{
    /// <summary>
    /// All preferences of the shell, as RTCShellPreferencesManager keeps them.
    /// </summary>
    public class ShellPreferences
    {
        public const string LOCKED_ACTION_PROMPT = "prompt";

        public ShellPreferences()
        {
            SourceControlPreferences = new SourceControlPreferences();
            CheckInPoliciesPreferences = new CheckInPoliciesPreferences();
            GeneralPreferences = new GeneralPreferences();
            RTCShellModePreferences = new RTCShellModePreferences();
        }

        public SourceControlPreferences SourceControlPreferences { get; private set; }

        public CheckInPoliciesPreferences CheckInPoliciesPreferences { get; private set; }

        public GeneralPreferences GeneralPreferences { get; private set; }

        public RTCShellModePreferences RTCShellModePreferences { get; private set; }

        internal static bool ReadBool(UserPreference p, string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(p.Get(key), out value) ? value : defaultValue;
        }

        internal static int ReadInt(UserPreference p, string key, int defaultValue)
        {
            int value;
            return int.TryParse(p.Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
