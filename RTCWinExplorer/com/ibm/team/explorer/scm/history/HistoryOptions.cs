/*
 * Holds the history view options in one shared instance. EntriesToShow is filled from the
 * MaxHistoryEntries preference when the instance is created. It is filled again whenever
 * ScmWinExplorerEventsMediator raises HistoryOptionsChanged. ShowUndoneChanges exists only in
 * memory and starts false.
 */
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.explorer.scm.events;
using System;

namespace com.ibm.team.explorer.scm.history {

    internal sealed class HistoryOptions : IHistoryOptions {
        private static readonly HistoryOptions defaultInstance = new HistoryOptions();

        public static HistoryOptions DefaultInstance {
            get { return defaultInstance; }
        }

        private HistoryOptions() {
            // fill from preferences
            ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
            // Assigning EntriesToShow here or in a setter never writes back to preferences, and
            // the next change event overwrites any value set directly.
            EntriesToShow = shellPreferences.SourceControlPreferences.MaxHistoryEntries;

            // Subscribed once from the private constructor of the singleton and never detached, so
            // the instance listens for the rest of the program's life.
            ScmWinExplorerEventsMediator.DefaultInstance.HistoryOptionsChanged += DefaultInstance_HistoryOptionsChanged;
        }

        private int entriesToShow;
        private bool showUndoneChanges;

        public int EntriesToShow {
            get { return entriesToShow; }
            set { entriesToShow = value; }
        }

        public bool ShowUndoneChanges {
            get { return showUndoneChanges; }
            set { showUndoneChanges = value; }
        }

        /// <summary>
        /// Reloads only the entry count; ShowUndoneChanges keeps whatever value it has in memory.
        /// </summary>
        private void DefaultInstance_HistoryOptionsChanged(object sender, EventArgs e) {
            ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
            EntriesToShow = shellPreferences.SourceControlPreferences.MaxHistoryEntries;
        }
    }
}
