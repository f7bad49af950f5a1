/*
 * Exposes the source control auto-lock preferences as one shared IAutoLockOptions instance:
 * whether auto-lock is on, and the action strings for deliver, suspend, discard, undo and resume
 * of locked items. Every getter and setter fetches the shell preferences afresh from
 * RTCShellPreferencesManager and reads or writes its SourceControlPreferences. The class therefore
 * keeps no copy of any value. A setter changes only the preferences held by the manager, so Save
 * must be called afterwards for the change to be stored.
 */
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.scm.common;

namespace com.ibm.team.explorer.scm {

    internal sealed class AutoLockOptions : IAutoLockOptions {
        /// <summary>
        /// Sole instance, created when the class is first used; the private constructor stops any
        /// other instance being made.
        /// </summary>
        private static readonly AutoLockOptions defaultInstance = new AutoLockOptions();

        public static AutoLockOptions DefaultInstance {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Read and written through the manager on every access, so a value changed elsewhere in
        /// the same preferences shows up here at once.
        /// </summary>
        public bool EnableAutoLock {
            get {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                return shellPreferences.SourceControlPreferences.EnableAutoLock;
            }
            set {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                shellPreferences.SourceControlPreferences.EnableAutoLock = value;
            }
        }

        /// <summary>
        /// The five action properties follow the same pattern, each mapped one-to-one onto the
        /// SourceControlPreferences property of the same name; no value is checked or translated on
        /// the way through.
        /// </summary>
        public string DeliverLockedAction {
            get {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                return shellPreferences.SourceControlPreferences.DeliverLockedAction;
            }
            set {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                shellPreferences.SourceControlPreferences.DeliverLockedAction = value;
            }
        }

        public string SuspendLockedAction {
            get {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                return shellPreferences.SourceControlPreferences.SuspendLockedAction;
            }
            set {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                shellPreferences.SourceControlPreferences.SuspendLockedAction = value;
            }
        }

        public string DiscardLockedAction {
            get {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                return shellPreferences.SourceControlPreferences.DiscardLockedAction;
            }
            set {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                shellPreferences.SourceControlPreferences.DiscardLockedAction = value;
            }
        }

        public string UndoLockedAction {
            get {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                return shellPreferences.SourceControlPreferences.UndoLockedAction;
            }
            set {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                shellPreferences.SourceControlPreferences.UndoLockedAction = value;
            }
        }

        public string ResumeLockedAction {
            get {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                return shellPreferences.SourceControlPreferences.ResumeLockedAction;
            }
            set {
                ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
                shellPreferences.SourceControlPreferences.ResumeLockedAction = value;
            }
        }

        /// <summary>
        /// Empty because all state lives in the shared preferences, not in this object.
        /// </summary>
        private AutoLockOptions() {

        }

        /// <summary>
        /// Stores only the source control part of the preferences; edits made through the setters
        /// are not stored until this runs.
        /// </summary>
        public void Save() {
            RTCShellPreferencesManager.DefaultInstance.StoreSourceControlPreferences();
        }
    }
}
