/*
 * Records, for the current user, when each sandbox was last made current. A timestamp is written
 * and saved whenever the SandboxConnected event fires. The entries are read back as a path-to-time
 * dictionary. From it the class picks the most recently used sandbox that still exists, or groups
 * the sandboxes by calendar day. Reads and writes take the same lock on the preference store.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    /// <summary>
    /// The sandboxes the user made current, with the time each was last used, kept in the user's
    /// SandboxHistory.xml; the most recently used one that is still a sandbox can be set again at start-up.
    /// </summary>
    public class SandboxHistoryManager
    {
        /// <summary>
        /// Record writes, and Used reads, entries under this tag, with the sandbox path as each
        /// entry's id.
        /// </summary>
        private const string TAG = "sandbox";
        /// <summary>
        /// The timestamp is stored in round-trip "o" format so Used can parse it back with its
        /// kind.
        /// </summary>
        private const string LAST_USED = "lastUsed";
        private static readonly object lockInstance = new object();
        private static SandboxHistoryManager instance;

        private readonly UserPreferences store = UserPreferences.GetCurrentPreferences("SandboxHistory.xml");

        private SandboxHistoryManager()
        {
            // This subscription happens once, because the constructor only runs inside
            // DefaultInstance under its lock.
            FilesystemEventMediator.DefaultInstance.SandboxConnected += (sender, e) => Record(e.Sandbox, DateTime.Now);
        }

        public static SandboxHistoryManager DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SandboxHistoryManager();
                    }
                    return instance;
                }
            }
        }

        /// <summary>The most recently used sandbox that still is one, or null.</summary>
        public SandboxWorkingCopy MRUSandbox
        {
            get
            {
                // Example: A used at 10:00 and B at 11:00, but B is no longer a sandbox; B is
                // filtered out first, so A is returned.
                string path = Used().Where(u => SandboxUtil.IsAnExistingSandbox(u.Key)).OrderByDescending(u => u.Value).Select(u => u.Key).FirstOrDefault();
                return path == null ? null : new SandboxWorkingCopy(path);
            }
        }

        /// <returns>the sandboxes used on each day, the most recent day first</returns>
        public SortedDictionary<DateTime, List<string>> GetMapOnDays()
        {
            // The reversed comparer puts the newest day first, and keys are dates at midnight, so
            // all times on one day share a list.
            SortedDictionary<DateTime, List<string>> days = new SortedDictionary<DateTime, List<string>>(Comparer<DateTime>.Create((a, b) => b.CompareTo(a)));
            foreach (KeyValuePair<string, DateTime> used in Used())
            {
                List<string> sandboxes;
                if (!days.TryGetValue(used.Value.Date, out sandboxes))
                {
                    days[used.Value.Date] = sandboxes = new List<string>();
                }
                sandboxes.Add(used.Key);
            }
            return days;
        }

        internal void Record(string sandbox, DateTime time)
        {
            lock (store)
            {
                UserPreference entry = new UserPreference(TAG, sandbox);
                entry.Put(LAST_USED, time.ToString("o", CultureInfo.InvariantCulture));
                store.UpdatePreference(entry);
                // The store is saved after every record.
                store.Save();
            }
        }

        private Dictionary<string, DateTime> Used()
        {
            lock (store)
            {
                return store.GetPreferences(TAG).ToDictionary(p => p.Id, p => DateTime.Parse(p.Get(LAST_USED), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
            }
        }
    }
}
