using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.foundation.core.explorer.preferences
{
    /// <summary>
    /// When changes are checked in without the user asking, and when a check-in of many files
    /// may commit in parts.
    /// </summary>
    public class CheckInPoliciesPreferences
    {
        internal const string TAG = "checkInPolicies";

        public CheckInPoliciesPreferences()
        {
            NumberOfFilesExceeds = 100;
        }

        public bool AutoCheckIn { get; set; }

        public bool AllowPartialCheckIn { get; set; }

        public int NumberOfFilesExceeds { get; set; }

        internal void Read(UserPreference p)
        {
            AutoCheckIn = ShellPreferences.ReadBool(p, "AutoCheckIn", AutoCheckIn);
            AllowPartialCheckIn = ShellPreferences.ReadBool(p, "AllowPartialCheckIn", AllowPartialCheckIn);
            NumberOfFilesExceeds = ShellPreferences.ReadInt(p, "NumberOfFilesExceeds", NumberOfFilesExceeds);
        }
    }
}
