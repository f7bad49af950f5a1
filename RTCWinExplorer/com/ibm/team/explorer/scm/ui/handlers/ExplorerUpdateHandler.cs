/*
 * Keeps Windows Explorer views in step with changes in the sandbox. InitializeRefreshHooks
 * subscribes to a sandbox explorer refresh event and a sandbox cache update event. Each handler
 * builds a de-duplicated list of paths and passes it, wrapped in ExplorerRefreshArgs, to a new
 * BackgroundWorker. Every worker runs the update strategy chosen at construction under one static
 * lock, so only one strategy run is in progress at a time. Win7UpdateStrategy refreshes each item,
 * then the status attributes of its ancestor folders inside the current sandbox, then each
 * distinct top-level sandbox folder that those ancestors lie under.
 */
using System;
using System.IO;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;

using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace com.ibm.team.explorer.scm.ui.handlers
{
    /// <summary>
    /// This class is used to update items in the windows explorer, to reflect possible changes in the sandbox structure.
    /// </summary>
    internal sealed class ExplorerUpdateHandler
    {
        /// <summary>
        /// Static and shared by all workers, so strategy runs from overlapping events run one after
        /// another and never interleave.
        /// </summary>
        private static readonly object RefreshLockObj = new object();

        private readonly IUpdateStrategy _strategy;

        public static readonly ExplorerUpdateHandler DefaultInstance = new ExplorerUpdateHandler();

        private ExplorerUpdateHandler()
        {
            _strategy = UpdateStrategyFactory.GetUpdateStrategy();
        }

        /// <summary>
        /// Register the events to update the open explorers, when we detect item changes in sandbox
        /// </summary>
        public void InitializeRefreshHooks()
        {
            // Both events lead into the same background refresh path through UpdateRefreshItems.
            SandboxExplorerEventMediator.DefaultInstance.RefreshItems += new EventHandler<RefreshItemsEventArgs>(OnItemsRefreshed);
            SandboxInformatonCache.DefaultInstance.SandboxCacheUpdated += new EventHandler<SandboxCacheEventArgs>(OnSandboxUpdatedEventHandler);
        }


        private void OnSandboxUpdatedEventHandler(object sender, SandboxCacheEventArgs e)
        {
            // The event args are not read. The paths come from the cache's CacheUpdates and
            // AcceptedFoldersCache and are copied into a fresh list on the raising thread, so the
            // worker gets its own snapshot.
            List<string> updateItems = new List<string>();
            foreach (string item in SandboxInformatonCache.DefaultInstance.CacheUpdates)
            {
                if (!updateItems.Contains(item))
                {
                    updateItems.Add(item);
                }
            }
            foreach (string item in SandboxInformatonCache.DefaultInstance.AcceptedFoldersCache)
            {
                if (!updateItems.Contains(item))
                {
                    updateItems.Add(item);
                }
            }
            // With no paths to refresh, no worker is started.
            if (updateItems.Count == 0)
            {
                return;
            }
            {
                var worker = new BackgroundWorker();
                worker.DoWork += UpdateRefreshItems;
                var usedArgs = new ExplorerRefreshArgs
                {
                    UpdateItems = updateItems
                };
                worker.RunWorkerAsync(usedArgs);
            }
        }

        /// <summary>
        /// This event Handler is is triggered, whenever RefreshItems are called.
        /// </summary>
        private void OnItemsRefreshed(object sender, RefreshItemsEventArgs e)
        {
            // A null or empty refreshedItems ends the handler before any list or worker is
            // created.
            if (e.refreshedItems == null)
            {
                return;
            }
            if (e.refreshedItems.Count == 0)
            {
                return;
            }

            List<string> updateItems = new List<string>();
            foreach (string item in e.refreshedItems)
            {
                if (!updateItems.Contains(item))
                {
                    updateItems.Add(item);
                }
            }
            if (updateItems.Count == 0)
            {
                return;
            }
            {
                var worker = new BackgroundWorker();
                worker.DoWork += UpdateRefreshItems;
                var usedArgs = new ExplorerRefreshArgs
                {
                    UpdateItems = updateItems
                };
                worker.RunWorkerAsync(usedArgs);
            }
        }

        private void UpdateRefreshItems(object sender, DoWorkEventArgs e)
        {
            // Monitor.Enter with a ref flag sets lockAcquired only once the lock is held, so the
            // finally block exits the lock only when it was entered.
            bool lockAcquired = false;
            try
            {
                Monitor.Enter(RefreshLockObj, ref lockAcquired);
                // The as cast gives null for an argument that is not ExplorerRefreshArgs, and the
                // strategy then returns without doing anything.
                _strategy.UpdateItemsInExplorer(e.Argument as ExplorerRefreshArgs);

            }
            finally
            {
                if (lockAcquired)
                {
                    Monitor.Exit(RefreshLockObj);
                }
            }
        }

    }
    class ExplorerRefreshArgs
    {
        /// <summary>
        /// Carries the de-duplicated paths through RunWorkerAsync to the strategy.
        /// </summary>
        public List<string> UpdateItems;
    }

    class Win7UpdateStrategy : IUpdateStrategy
    {
        public void UpdateItemsInExplorer(ExplorerRefreshArgs e)
        {
            ExplorerRefreshArgs args = (ExplorerRefreshArgs)e;
            if (args == null)
            {
                return;
            }
            if (args.UpdateItems == null)
            {
                return;
            }
            List<string> folders = new List<string>();
            List<string> refreshedExplorerFolders = new List<string>();
            // Read once per run. When it is empty, each item is still refreshed but no ancestor
            // folders are collected.
            var sandbox = ScmWinExplorerUtils.GetCurrentSandbox();
            foreach (string item in args.UpdateItems)
            {
                try
                {
                    var path = item;
                    path = ResilientPath.GetFullPath(path);
                    Shell32.RefreshItemInExplorer(path);
                    if (string.IsNullOrEmpty(sandbox))
                    {
                        continue;
                    }
                    string folder;
                    // Walks up from the item's parent for as long as folders stay inside the
                    // current sandbox. The continue still runs the step expression, so the walk
                    // carries on past folders already recorded, and each folder is added once.
                    // Example: sandbox C:\sb and item C:\sb\a\b\f.txt add C:\sb\a\b and C:\sb\a,
                    // plus C:\sb if IsInCurrentSandbox accepts the root.
                    for (folder = ResilientPath.GetDirectoryName(path); !string.IsNullOrEmpty(folder) &&
                                                                        ScmWinExplorerUtils.IsInCurrentSandbox(folder); folder = ResilientPath.GetDirectoryName(folder))
                    {
                        // make sure that we also call RefreshFolderAttributesInExplorer in this folder,
                        // this will show the ahead / behind / away status in the outer folders
                        if (refreshedExplorerFolders.Contains(folder))
                        {
                            continue;
                        }
                        refreshedExplorerFolders.Add(folder);
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one item is traced and the loop continues with the next item.
                    RTCTrace.Exception(ex);
                }
            }

            foreach (string path in refreshedExplorerFolders)
            {
                var currentFolder = ResilientPath.GetRelativePath(path, sandbox);

                if (!string.IsNullOrEmpty(currentFolder))
                {
                    string subFolder = string.Empty;
                    // Keeps the first non-empty segment, which is the top-level folder under the
                    // sandbox. Example: currentFolder a\b gives a, so C:\sb\a is queued once for a
                    // full refresh.
                    var listOfFolders = currentFolder.Split(new char[] { System.IO.Path.DirectorySeparatorChar });
                    foreach (var item in listOfFolders)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            subFolder = item;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(subFolder))
                    {
                        var folderInExplorer = ResilientPath.Combine(sandbox, subFolder);
                        if (!folders.Contains(folderInExplorer))
                        {
                            folders.Add(folderInExplorer);
                        }
                    }
                }
                // Every collected folder gets its attribute refresh, whether or not it produced a
                // top-level entry.
                Shell32.RefreshFolderAttributesInExplorer(path);
            }

            // Top-level folders are refreshed last, after all the attribute refreshes are done.
            foreach (string folder in folders)
            {
                Shell32.RefreshFolderInExplorer(folder);
            }
        }
    }
}
