using com.ibm.team.foundation.core.explorer.preferences;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>The accept preferences of the shell as they stand now.</summary>
    public class AcceptScmPrefs
    {
        private static readonly object lockInstance = new object();
        private static AcceptScmPrefs instance;

        public static AcceptScmPrefs DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new AcceptScmPrefs();
                    }
                    return instance;
                }
            }
        }

        /// <summary>True to warn when the incoming change sets change more than the selected files.</summary>
        public bool WarnForExtraFiles
        {
            get { return RTCShellPreferencesManager.DefaultInstance.GetSourceControlPreferences().WarnForMoreDeliverOrAccept; }
        }

        /// <summary>True to check in the pending changes before an accept.</summary>
        public bool CheckInBeforeAccept
        {
            get { return RTCShellPreferencesManager.DefaultInstance.GetSourceControlPreferences().CheckInBeforeAccept; }
        }
    }
}
