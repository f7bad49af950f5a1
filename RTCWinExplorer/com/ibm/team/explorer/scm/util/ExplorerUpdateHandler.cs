/*
 * Keeps Windows Explorer's view of sandbox files up to date. A lazily created singleton subscribes
 * to two events: sandbox cache updates and explicit item refreshes. Under UpdateLockObj, each
 * handler gathers the affected paths without duplicates and hands them to a BackgroundWorker.
 * UpdateRefreshItems runs on that worker and holds RefreshLockObj, so refresh batches run one at a
 * time. For each path it refreshes the item, then refreshes parent and ancestor folders that lie
 * inside the current sandbox.
 */
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;


namespace com.ibm.team.explorer.scm.util
{
    class ExplorerUpdateHandler
    {
        
        /// <summary>
        /// UpdateLockObj guards the collection of paths from the cache and from events,
        /// RefreshLockObj serialises the worker refresh passes, and lockObj guards creation of the
        /// singleton.
        /// </summary>
        private static object UpdateLockObj = new object();
        private static object RefreshLockObj = new object();
        private static object lockObj = new object();
        private static ExplorerUpdateHandler defaultInstance = null;
        /// <summary>
        /// The instance is created and its event hooks attached under lockObj, so the hooks are
        /// registered only once, on first access.
        /// </summary>
        public static ExplorerUpdateHandler DefaultInstance
        {
            get
            {
                lock (lockObj)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new ExplorerUpdateHandler();
                        defaultInstance.InitializeRefreshHooks();

                    }
                    return defaultInstance;
                }
            }
        }
        private ExplorerUpdateHandler()
        { }

        private void InitializeRefreshHooks()
        {
            SandboxExplorerEventMediator.DefaultInstance.RefreshItems += new EventHandler<RefreshItemsEventArgs>(OnItemsRefreshed);
            SandboxInformatonCache.DefaultInstance.SandboxCacheUpdated += new EventHandler<SandboxCacheEventArgs>(OnSandboxUpdatedEventHandler);
        }

        /// <summary>
        /// Cache updates are split into files and directories. Folder updates and accepted folders
        /// are always treated as folders, with no directory check. Files are refreshed with their
        /// parents considered and folders without, each batch on its own worker.
        /// </summary>
        private static void OnSandboxUpdatedEventHandler(object sender, SandboxCacheEventArgs e)
        {
            List<string> items = new List<string>();
            List<string> folders = new List<string>();


            lock (UpdateLockObj)
            {
                foreach (string item in SandboxInformatonCache.DefaultInstance.CacheUpdates)
                {
                    if (ResilientPath.IsDirectory(item))
                    {
                        // List.Contains is a linear search, so removing duplicates here grows with
                        // the square of the number of paths.
                        if (!folders.Contains(item))
                        {
                            folders.Add(item);

                        }

                    }
                    else
                    {
                        if (!items.Contains(item))
                        {
                            items.Add(item);

                        }
                    }

                }
                foreach (string folder in SandboxInformatonCache.DefaultInstance.FolderUpdates)
                {
                    if (!folders.Contains(folder))
                    {
                        folders.Add(folder);
                    }
                }

                foreach (string folder in SandboxInformatonCache.DefaultInstance.AcceptedFoldersCache)
                {
                    if (!folders.Contains(folder))
                    {
                        folders.Add(folder);
                    }
                }
            }

            if (items.Count != 0)
            {
                BackgroundWorker refreshWorker = new BackgroundWorker();


                refreshWorker.DoWork += new DoWorkEventHandler(UpdateRefreshItems);

                ExplorerRefreshArgs args = new ExplorerRefreshArgs();
                args.UpdateItems = items;
                args.ShouldConsiderParent = true;

                refreshWorker.RunWorkerAsync(args);
            }

            if (folders.Count != 0)
            {
                BackgroundWorker refreshWorker = new BackgroundWorker();


                refreshWorker.DoWork += new DoWorkEventHandler(UpdateRefreshItems);

                ExplorerRefreshArgs args = new ExplorerRefreshArgs();
                args.UpdateItems = folders;
                args.ShouldConsiderParent = false;


                refreshWorker.RunWorkerAsync(args);
            }

        }

        /// <summary>
        /// A null or empty list is ignored. Otherwise the duplicate-free paths are refreshed on a
        /// worker, with their parents considered.
        /// </summary>
        private static void OnItemsRefreshed(object sender, RefreshItemsEventArgs e)
        {
            if (e.refreshedItems == null)
            {
                return;
            }

            if (e.refreshedItems.Count == 0)
            {
                return;
            }

            List<string> items = new List<string>();
            lock (UpdateLockObj)
            {
                foreach (string item in e.refreshedItems)
                {

                    if (!items.Contains(item))
                    {
                        items.Add(item);

                    }


                }
            }
            if (items.Count == 0)
            {
                return;
            }
            else
            {

                BackgroundWorker refreshWorker = new BackgroundWorker();


                refreshWorker.DoWork += new DoWorkEventHandler(UpdateRefreshItems);

                ExplorerRefreshArgs args = new ExplorerRefreshArgs();
                args.UpdateItems = items;
                args.ShouldConsiderParent = true;

                refreshWorker.RunWorkerAsync(args);

            }
        }


        private class ExplorerRefreshArgs
        {
            public List<string> UpdateItems;
            public bool ShouldConsiderParent;
        }

        /// <summary>
        /// Returns early when the argument is missing, is not an ExplorerRefreshArgs, or has no
        /// paths. Because RefreshLockObj is held, a second worker waits until the current batch has
        /// finished.
        /// </summary>
        private static void UpdateRefreshItems(object sender, DoWorkEventArgs e)
        {
            lock (RefreshLockObj)
            {
                ExplorerRefreshArgs arguments = null;
                if (e.Argument != null)
                {
                    arguments = e.Argument as ExplorerRefreshArgs;
                }

                if (arguments == null)
                {
                    return;
                }
                if (arguments.UpdateItems == null)
                {
                    return;
                }

                ScmWinExplorerUtils.GetCurrentSandbox();
                List<string> folderList = new List<string>();
                List<string> foldersToBeRefreshed = new List<string>();

                foreach (string path in arguments.UpdateItems)
                {
                    try
                    {
                        string fullPath = ResilientPath.GetFullPath(path);
                        Shell32.RefreshItemInExplorer(fullPath);
                        string folderPath = ResilientPath.GetDirectoryName(fullPath);
                        // Parent folders are handled only when they are inside the current
                        // sandbox.
                        if (!string.IsNullOrEmpty(folderPath) && ScmWinExplorerUtils.IsInCurrentSandbox(folderPath))
                        {
                            // The first time a parent is seen with ShouldConsiderParent set, it
                            // goes into folderList to have its attributes refreshed. For example,
                            // with C:\s\a\x.txt then C:\s\a\y.txt, the first adds C:\s\a to
                            // folderList and the second adds it to foldersToBeRefreshed.
                            if (!folderList.Contains(folderPath) && arguments.ShouldConsiderParent)
                            {
                                folderList.Add(folderPath);
                            }
                            else if (!foldersToBeRefreshed.Contains(folderPath))
                            {
                                foldersToBeRefreshed.Add(folderPath);

                            }

                            // Walks up one parent at a time while the path is still in the
                            // sandbox, recording each ancestor it reaches for a plain refresh.
                            while (!string.IsNullOrEmpty(folderPath) && ScmWinExplorerUtils.IsInCurrentSandbox(folderPath))
                            {
                                folderPath = ResilientPath.GetDirectoryName(folderPath);
                                if (!foldersToBeRefreshed.Contains(folderPath))
                                {
                                    foldersToBeRefreshed.Add(folderPath);
                                }
                            }

                        }
                    }
                    catch (Exception exception)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "UpdateRefreshItems : Exception occured" + ((exception != null && exception.Message != null) ? exception.Message : ""));
                    }
                }


                foreach (string folder in folderList)
                {
                    Shell32.RefreshFolderAttributesInExplorer(folder);
                }
                // The default sort puts a path before any longer path that starts with it, such as
                // C:\s before C:\s\a, so ancestors refresh before their descendants.
                foldersToBeRefreshed.Sort();
                foreach (string folderPath in foldersToBeRefreshed)
                {
                    // Folders that already had their attributes refreshed are not refreshed a
                    // second time.
                    if (!folderList.Contains(folderPath))
                    {
                        string fullPath = ResilientPath.GetFullPath(folderPath);

                        Shell32.RefreshItemInExplorer(fullPath);
                    }
                }
            }
        }

        /// <summary>
        /// Adds only the files directly in info to result; subdirectories are not visited. The
        /// directory name is shown as the monitor's subtask.
        /// </summary>
        private static void TraverseDirectory(DirectoryInfo info, IProgressMonitor monitor, List<FileInfo> result)
        {
            monitor.Subtask = info.FullName;
            FileInfo[] files = info.GetFiles();


            result.AddRange(files);


        }


    }
}
