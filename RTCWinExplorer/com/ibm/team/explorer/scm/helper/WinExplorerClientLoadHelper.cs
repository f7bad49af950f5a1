/*
 * When a repository workspace load completes, calls Shell32.DisplayWindow on the load path if the
 * OpenSandboxOnLoad source control preference is set. The load option argument is not used.
 */
using com.ibm.team.foundation.core.utils;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using System;
using System.Windows;
using com.ibm.team.foundation.core.explorer.preferences;

namespace com.ibm.team.explorer.scm.helper {
    public class WinExplorerClientLoadHelper : DefaultScmClientLoadHelper {

        public override void LoadCompleted(LoadWizardData.LoadRepoOption option, String loadPath) {
            RTCShellPreferencesManager preferences = RTCShellPreferencesManager.DefaultInstance;
            SourceControlPreferences scmPreferences = preferences.GetSourceControlPreferences();

            // The preference is read at completion time, so a change made during the load takes
            // effect.
            if (scmPreferences.OpenSandboxOnLoad) {
                Shell32.DisplayWindow(loadPath);
            }
        }
    }
}
