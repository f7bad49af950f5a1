using System.Collections.Generic;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// What the Explorer integration contributes to the SCM client at start-up (ScmInitializer):
    /// the files whose lock was taken by hand while auto-lock is on, with the kind of lock.
    /// </summary>
    public sealed class ScmWinExplorerContributions
    {
        private static readonly object LockObject = new object();
        private static ScmWinExplorerContributions defaultInstance;

        public readonly AutolockNotifications AutolockNotification = new AutolockNotifications();

        public static ScmWinExplorerContributions DefaultInstance
        {
            get
            {
                // The null check and creation happen under one lock, so concurrent first reads all
                // get the same instance.
                lock (LockObject)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ScmWinExplorerContributions();
                    }
                    return defaultInstance;
                }
            }
        }

        /// <summary>
        /// Path -> kind of lock; locking a file again replaces its entry.
        /// </summary>
        public sealed class AutolockNotifications
        {
            private readonly Dictionary<string, string> _locks = new Dictionary<string, string>();

            public void Add(string path, string kind)
            {
                lock (_locks)
                {
                    // The indexer replaces an existing entry for the path, where Dictionary.Add
                    // would throw on a duplicate key.
                    _locks[path] = kind;
                }
            }
        }
    }
}
