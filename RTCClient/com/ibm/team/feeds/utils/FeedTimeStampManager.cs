/*
 * Keeps, for each feed URL and user, the time that user last downloaded the feed. The value is
 * stored as UTC ticks in invariant-culture text inside a preferences file. The lazily created
 * singleton loads the preferences once. Every read and write locks on that object, and each write
 * saves the file at once.
 */
using System;
using System.Globalization;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.feeds.utils
{
    /// <summary>
    /// When each user last downloaded each feed, kept in the preferences file feed_timestamps.xml:
    /// one "feed" entry per feed URL, the time (UTC ticks) under the user's name.
    /// </summary>
    public sealed class FeedTimeStampManager : AbstractPersistenceManager
    {
        private const string FEED_TIMESTAMPS_FILE = "feed_timestamps.xml";
        private const string TAG_ROOT = "feedtimestamps";
        private const string TAG_FEED = "feed";

        private static readonly object lockInstance = new object();
        private static FeedTimeStampManager instance;
        private readonly UserPreferences preferences;

        public static FeedTimeStampManager Instance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FeedTimeStampManager();
                    }
                }
                return instance;
            }
        }

        private FeedTimeStampManager()
        {
            // The preferences are loaded once here, and all later reads and writes go through this
            // object.
            preferences = UserPreferences.GetCurrentPreferences(FEED_TIMESTAMPS_FILE, TAG_ROOT);
        }

        /// <returns>the time (UTC) the user last downloaded the feed, DateTime.MinValue if never</returns>
        public DateTime GetLastDownloadTime(string feedUrl, string user)
        {
            lock (preferences)
            {
                UserPreference feed = preferences.GetPreferences(TAG_FEED, feedUrl);
                // A missing feed entry and a missing value for the user both end in null, and so
                // in DateTime.MinValue.
                string ticks = feed == null ? null : feed.Get(user);
                // The ticks are read back with Utc kind, matching how SetLastDownloadTime writes
                // them. Text that is not a number makes long.Parse throw.
                return ticks == null ? DateTime.MinValue : new DateTime(long.Parse(ticks, CultureInfo.InvariantCulture), DateTimeKind.Utc);
            }
        }

        public void SetLastDownloadTime(string feedUrl, string user, DateTime downloadTime)
        {
            lock (preferences)
            {
                // A feed URL not yet stored gets a new entry, which UpdatePreference then
                // receives.
                UserPreference feed = preferences.GetPreferences(TAG_FEED, feedUrl) ?? new UserPreference(TAG_FEED, feedUrl);
                // ToUniversalTime converts Local and Unspecified times and leaves a Utc time, such
                // as FeedHelper's DateTime.UtcNow, as it is.
                feed.Put(user, downloadTime.ToUniversalTime().Ticks.ToString(CultureInfo.InvariantCulture));
                preferences.UpdatePreference(feed);
                // Saving inside the lock writes the file in the state this call just set.
                Save();
            }
        }

        public override void Save()
        {
            preferences.Save();
        }
    }
}
