/*
 * Holds the three check-in settings exposed through ICheckinOptions. When an instance is created,
 * it seeds them from the shell's check-in policy preferences, and the setters can override them
 * afterwards.
 */
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.scm.common;

namespace com.ibm.team.explorer.scm
{

    /// <summary>
    /// Simple class to hold the checkin policy 
    /// </summary>
    class CheckInOptions : ICheckinOptions
    {
        /// <summary>
        /// Set to true if Auto-checkin is to be performed.
        /// </summary>
        private bool autoCheckin;
        /// <summary>
        /// Whether a partial check-in is allowed; copied from AllowPartialCheckIn.
        /// </summary>
        private bool nonatomicCheckin;
        /// <summary>
        /// File-count threshold copied from NumberOfFilesExceeds. A preference of 50, for example,
        /// is stored here unchanged.
        /// </summary>
        private int numberForNonAtomicCheckin;

        public bool AutoCheckin { get { return this.autoCheckin; } set { this.autoCheckin = value; } }
        public bool NonAtomicCommit { get { return this.nonatomicCheckin; } set { this.nonatomicCheckin = value; } }
        public int NonAtomicCommitThreshold { get { return this.numberForNonAtomicCheckin; } set { this.numberForNonAtomicCheckin = value; } }

        public CheckInOptions()
        {
            // set defaults by preferences
            ShellPreferences preferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
            // When no shell preferences come back, every field keeps its language default: false
            // for both flags and 0 for the threshold.
            if (preferences != null)
            {
                AutoCheckin = preferences.CheckInPoliciesPreferences.AutoCheckIn;
                NonAtomicCommit = preferences.CheckInPoliciesPreferences.AllowPartialCheckIn;
                NonAtomicCommitThreshold = preferences.CheckInPoliciesPreferences.NumberOfFilesExceeds;
            }
        }
    }
}
