using System;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.repository.common.readstate
{
    /// <summary>
    /// Implementaion of IReadStateManager
    /// This class directly persists the readstate data
    /// </summary>
    public class ReadStateManager : IReadStateManager
    {
        /// <summary>
        /// Name handed to UserPreferences.GetCurrentPreferences along with the root tag
        /// "readstates".
        /// </summary>
        private const String ITEM_READ_STATE_FILE = "read_timestamps.xml";

        private static IReadStateManager instance;
        private readonly ReadStatePreferenceManager itemReadStates;
        private static readonly object lockInstance = new object();

        /// <summary>
        /// default instance
        /// </summary>
        public static IReadStateManager DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ReadStateManager();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Private internal constructor
        /// </summary>
        private ReadStateManager()
        {
            // A failure here is swallowed and leaves itemReadStates null. After that markRead and
            // markUnread do nothing, getStoredTime returns -1, and isMarkedRead returns false.
            try
            {
                itemReadStates = new ReadStatePreferenceManager(ITEM_READ_STATE_FILE);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Mark a work item as read
        /// </summary>
        /// <param name="repositoryId"> Id of the repository</param>
        /// <param name="itemId"> Id of the work Item</param>
        /// <param name="modifiedTime_Ticks">Modified time of the work item in Ticks format</param>
        public void markRead(String repositoryId, String itemId, Int64 modifiedTime_Ticks)
        {
            if (itemReadStates != null)
            {
                try
                {
                    // Ticks are stored as decimal text and parsed back by GetStoredTime.
                    itemReadStates.StoreReadState(repositoryId, itemId, modifiedTime_Ticks.ToString());
                }
                catch (Exception e)
                {
                    // Persistence errors are traced as warnings and never reach the caller.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
                }
            }
        }

        /// <summary>
        /// Mark a work item as unread
        /// </summary>
        /// <param name="repositoryId"> Id of the repository</param>
        /// <param name="itemId"> Id of the work Item</param>
        public void markUnread(String repositoryId, String itemId)
        {
            if (itemReadStates != null)
            {
                try
                {
                    itemReadStates.RemoveStoredTime(repositoryId, itemId);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
                }
            }
        }

        /// <summary>
        /// Returns whether the work item is read or not
        /// </summary>
        /// <param name="repositoryId"> Id of the repository</param>
        /// <param name="itemId"> Id of the work Item</param>
        /// <param name="modifiedTime_Ticks">Modified time of the work item in Ticks format</param>
        /// <returns>true if item is marked read</returns>
        public bool isMarkedRead(String repositoryId, String itemId, Int64 modifiedTime_Ticks)
        {
            // getStoredTime returns -1 when the item was never stored or its value could not be
            // read.
            Int64 time = getStoredTime(repositoryId, itemId);

            // Read only if a positive time is stored and the item has not changed since then.
            // Stored 500: modified 500 reads as read, modified 600 as unread. Stored -1 or 0
            // always reads as unread.
            return time > 0 && !(modifiedTime_Ticks > time);
        }

        /// <summary>
        /// Get the timme in Ticks at which the work item is read
        /// </summary>
        /// <param name="repositoryId"> Id of the repository</param>
        /// <param name="itemId"> Id of the work Item</param>
        /// <returns>Ticks time at which the item is read, -1 if item is not read</returns>
        public Int64 getStoredTime(String repositoryId, String itemId)
        {
            if (itemReadStates != null)
            {
                try
                {
                    // Checking first keeps the -1 result for items not yet stored. A non-numeric
                    // stored value throws in GetStoredTime, is caught below, and yields -1.
                    if (itemReadStates.IsItemStored(repositoryId, itemId))
                    {
                        return itemReadStates.GetStoredTime(repositoryId, itemId);
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, e.Message);
                }
            }
            return -1;
        }

        /// <summary>
        /// Teardown method ()
        /// May not be useful right now
        /// </summary>
        public void dispose()
        {
            if (itemReadStates != null)
            {
                // Nothing in the shown code reopens the store after this.
                itemReadStates.Dispose();
            }
        }

    }

    /// <summary>
    /// Internal working mechanism to save work items
    /// </summary>
    internal class ReadStatePreferenceManager : AbstractPersistenceManager
    {
        private const string TAG_ROOT = "readstates";
        private const string TAG_REPOSITORY = "repository";
        private const string TAG_ITEM = "item";
        private const string ATTR_ITEM_TIME = "time";

        private readonly String fileName;
        private UserPreferences readStatePreferences;

        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="fileName">Memeber variable is set to the file that is passed</param>
        internal ReadStatePreferenceManager(String fileName)
        {
            this.fileName = fileName;
            InitializePreferences();
        }

        /// <summary>
        /// Internal method used for loading the user preferences
        /// </summary>
        private void InitializePreferences()
        {
            readStatePreferences = UserPreferences.GetCurrentPreferences(fileName, TAG_ROOT);
        }

        /// <summary>
        /// Save the readstates to persist
        /// </summary>
        public override void Save()
        {
            readStatePreferences.Save();
        }

        /// <summary>
        /// Internal method to store the read time
        /// </summary>
        /// <param name="repositoryId"> Id of the repository</param>
        /// <param name="itemId"> Id of the work Item</param>
        /// <param name="ticks">Modified time of the work item in Ticks format</param>
        public void StoreReadState(String repositoryId, String itemId, String ticks)
        {
            UserPreference preference, child;
            // Null when this repository has no entries yet.
            preference = readStatePreferences.GetPreferences(TAG_REPOSITORY, repositoryId);

            // Any old entry is removed first, so each item keeps one time. IsItemStored is only
            // true when the repository entry exists, so preference is non-null here, before the
            // null check below.
            if (IsItemStored(repositoryId, itemId))
            {
                child = preference.GetChildPreference(TAG_ITEM, itemId);
                preference.RemoveChildPreference(child);
            }
            if (preference == null)
            {
                preference = new UserPreference(TAG_REPOSITORY, repositoryId);
                readStatePreferences.AddPreference(preference);
            }

            // Replaces any earlier time, even a later one, with the given ticks.
            child = new UserPreference(TAG_ITEM, itemId);
            child.Put(ATTR_ITEM_TIME, ticks);

            preference.AddChildPreference(child);

            readStatePreferences.UpdatePreference(preference);
            // Each store writes to disk straight away. Many calls in a row mean many writes.
            Save();
        }

        /// <summary>
        /// Get the time at which the work item is read
        /// </summary>
        /// <param name="repositoryId"> Id of the repository</param>
        /// <param name="itemId"> Id of the work Item</param>
        /// <returns></returns>
        public Int64 GetStoredTime(String repositoryId, String itemId)
        {
            UserPreference userPreference, readstatePreference;

            userPreference = readStatePreferences.GetPreferences(TAG_REPOSITORY, repositoryId);

            if (userPreference != null)
            {
                readstatePreference = userPreference.GetChildPreference(TAG_ITEM, itemId);

                if (readstatePreference != null)
                {
                    // Int64.Parse throws on a missing or non-numeric attribute.
                    // ReadStateManager.getStoredTime catches this.
                    return Int64.Parse(readstatePreference.Get(ATTR_ITEM_TIME));
                }
            }
            // -1 means no entry, and matches the "not read" value used by ReadStateManager.
            return -1;
        }

        /// <summary>
        /// Returns whetehr a given work item is present in the repository
        /// </summary>
        /// <param name="repositoryId"> Id of the repository</param>
        /// <param name="itemId"> Id of the work Item</param>
        /// <returns></returns>
        public bool IsItemStored(String repositoryId, String itemId)
        {
            UserPreference repository, preference;

            repository = readStatePreferences.GetPreferences(TAG_REPOSITORY, repositoryId);

            if (repository != null)
            {
                preference = repository.GetChildPreference(TAG_ITEM, itemId);

                if (preference != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Method to remove the stored work time
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <param name="itemId"></param>
        public void RemoveStoredTime(String repositoryId, String itemId)
        {
            UserPreference readstatePreference, repositoryPreference;
            repositoryPreference = readStatePreferences.GetPreferences(TAG_REPOSITORY, repositoryId);

            if (repositoryPreference != null)
            {
                readstatePreference = repositoryPreference.GetChildPreference(TAG_ITEM, itemId);

                if (readstatePreference != null)
                {
                    // The repository entry is kept even when its last item is removed.
                    repositoryPreference.RemoveChildPreference(readstatePreference);
                    readStatePreferences.UpdatePreference(repositoryPreference);
                    // Saves only when an entry was actually removed. Unknown repositories or items
                    // change nothing on disk.
                    Save();
                }
            }
        }
    }
}
