using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.client.registry
{
    /// <summary>The locks on the files of the sandboxes, as the daemon reports them; a lock or unlock clears it.</summary>
    public class LockedResourcesCache
    {
        private static readonly LockedResourcesCache instance = new LockedResourcesCache();

        private readonly Dictionary<string, LockedResourcesInfo> locks = new Dictionary<string, LockedResourcesInfo>();

        public static LockedResourcesCache Instance
        {
            get { return instance; }
        }

        /// <returns>who holds the lock on the file, or null when it is not locked (or not in a sandbox)</returns>
        public LockedResourcesInfo GetLockInfo(string path)
        {
            lock (locks)
            {
                LockedResourcesInfo info;
                if (locks.TryGetValue(path, out info))
                {
                    return info;
                }
            }
            string sandbox = SandboxUtil.FindExistingSandboxInParentHieracrchy(path);
            if (sandbox == null)
            {
                return null;
            }
            ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, new NullProgressMonitor());
            LockedResourcesInfo found = properties.LockedBy == null ? null : new LockedResourcesInfo(properties.LockedByUser, properties.LockedBy);
            lock (locks)
            {
                locks[path] = found;
            }
            return found;
        }

        internal void Clear()
        {
            lock (locks)
            {
                locks.Clear();
            }
        }

        public class LockedResourcesInfo
        {
            public LockedResourcesInfo(bool isUserLock, string contributorName)
            {
                IsUserLock = isUserLock;
                ContributorName = contributorName;
            }

            /// <summary>Whether the user (the owner of the sandbox's workspace) holds the lock.</summary>
            public bool IsUserLock { get; private set; }

            public string ContributorName { get; private set; }
        }
    }
}
