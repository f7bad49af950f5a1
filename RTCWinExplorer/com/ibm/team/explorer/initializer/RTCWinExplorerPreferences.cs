/*
 * Lazily creates a single PrefsPackage under a lock. Its constructor touches the UI environment
 * initializer and the shell preferences manager, then sets the client's mode of operation.
 */
using com.ibm.team.foundation.ui.explorer.client;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.client;
using com.ibm.team.explorer.scm;

namespace com.ibm.team.explorer.initializer
{
    public class PrefsPackage
    {
        private static PrefsPackage defaultInstance = null;
        private static object LockObject = new object();
        public static PrefsPackage DefaultInstance
        {
            get
            {
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new PrefsPackage();
                    }
                    return defaultInstance;
                }
            }
        }

        private PrefsPackage()
        {
            {
                // Both instances are read only to trigger their creation before the mode is set
                // below.
                UIEnvironmentInitializer ignoredUIEnvInit = UIEnvironmentInitializer.Instance;
                RTCShellPreferencesManager rtcShellPrefDefaultInstance = RTCShellPreferencesManager.DefaultInstance;
                // When IsBasicMode returns true the mode is Basic, and any other result selects
                // WorkspaceMode.
                ClientEnvironment.ModeOfOperation = ScmWinExplorerUtils.IsBasicMode() ? ModeOfOperation.Basic : ModeOfOperation.WorkspaceMode;
            }
        }
    }
}
