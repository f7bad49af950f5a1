using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.events
{
    /// <summary>Announces what a refresh of the sandbox cache found changed, item by item (full paths).</summary>
    public class SandboxExplorerEventMediator
    {
        private static readonly object lockInstance = new object();
        private static SandboxExplorerEventMediator instance;

        public static SandboxExplorerEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SandboxExplorerEventMediator();
                    }
                    return instance;
                }
            }
        }

        /// <summary>Items whose state changed.</summary>
        public event EventHandler<RefreshItemsEventArgs> RefreshItems;

        /// <summary>Items newly in conflict.</summary>
        public event EventHandler<RefreshItemsEventArgs> ConflictChanges;

        /// <summary>Items newly changed both locally and incoming.</summary>
        public event EventHandler<RefreshItemsEventArgs> LocalConflictChanges;

        /// <summary>Items with new incoming changes.</summary>
        public event EventHandler<RefreshItemsEventArgs> IncomingChanges;

        /// <summary>Items newly changed locally.</summary>
        public event EventHandler<RefreshItemsEventArgs> NewUnresolvedItems;

        internal void OnRefresh(List<string> refreshed, List<string> conflicts, List<string> localConflicts, List<string> incoming, List<string> unresolved)
        {
            Raise(RefreshItems, refreshed);
            Raise(ConflictChanges, conflicts);
            Raise(LocalConflictChanges, localConflicts);
            Raise(IncomingChanges, incoming);
            Raise(NewUnresolvedItems, unresolved);
        }

        private void Raise(EventHandler<RefreshItemsEventArgs> handler, List<string> items)
        {
            if (handler != null && items.Count > 0)
            {
                handler(this, new RefreshItemsEventArgs(items));
            }
        }
    }

    public class RefreshItemsEventArgs : EventArgs
    {
        public readonly List<string> refreshedItems;

        public RefreshItemsEventArgs(List<string> items)
        {
            refreshedItems = items;
        }
    }

    /// <summary>A sandbox's cache was refreshed (its updated items are SandboxInformatonCache's CacheUpdates).</summary>
    public class SandboxCacheEventArgs : EventArgs
    {
    }
}
