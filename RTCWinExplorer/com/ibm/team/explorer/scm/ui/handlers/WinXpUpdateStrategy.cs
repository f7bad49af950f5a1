/*
 * Refreshes Explorer for changed paths one at a time, then refreshes the affected folders inside
 * the current sandbox. Each changed path is refreshed as an item, and its parent is queued either
 * for a folder refresh or for a hierarchy refresh. Parent folders further up are then added to the
 * hierarchy list while they stay inside the sandbox. Folder refreshes run first, and then
 * hierarchy entries that were not already folder-refreshed are refreshed as items in sorted order.
 * A failure on one path is traced, and the other paths still run.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.scm.ui.handlers {

    internal class WinXpUpdateStrategy : IUpdateStrategy {

        public void UpdateItemsInExplorer(ExplorerRefreshArgs e) {
            // update them individually
            ExplorerRefreshArgs args = e;
            // Null args or a null item list refreshes nothing.
            if (args == null) {
                return;
            }

            if (args.UpdateItems == null) {
                return;
            }

            string currentSandbox = ScmWinExplorerUtils.GetCurrentSandbox();

            List<string> foldersThatNeedToBeRefreshed = new List<string>();
            List<string> folderHierarchiesThatNeedToBeRefreshed = new List<string>();

            foreach (string filePath in args.UpdateItems) {
                try {
                    string newFullPath = ResilientPath.GetFullPath(filePath);
                    Shell32.RefreshItemInExplorer(newFullPath);

                    // determine if parent folder is in this sandbox,
                    // if it is, check whether the folder needs to be refreshed or if one of it's parent folders need to be refreshed
                    String parentFolder = ResilientPath.GetDirectoryName(newFullPath);
                    // A parent outside the current sandbox, or no parent at all, skips both the
                    // queueing and the walk up the folders for this path.
                    if (!string.IsNullOrEmpty(parentFolder) && ScmWinExplorerUtils.IsInCurrentSandbox(parentFolder)) {
                        // Only the first file seen in a folder queues that folder for a folder
                        // refresh; later files there, and any changed directory, queue the folder
                        // as a hierarchy entry. For example, with a\x.txt then a\y.txt, "a" goes
                        // to the folder list first and then to the hierarchy list, and the final
                        // loop skips it there.
                        if (!foldersThatNeedToBeRefreshed.Contains(parentFolder) && !ResilientPath.IsDirectory(newFullPath)) {
                            foldersThatNeedToBeRefreshed.Add(parentFolder);
                        } else {
                            if (!folderHierarchiesThatNeedToBeRefreshed.Contains(parentFolder)) {
                                folderHierarchiesThatNeedToBeRefreshed.Add(parentFolder);
                            }
                        }
                    } else {
                        continue;
                    }

                    // determine if folder's parents are in their sandbox as well and 
                    // add them to folderHierarchiesThatNeedToBeRefreshed if they are
                    while (!string.IsNullOrEmpty(parentFolder) && 
                           ScmWinExplorerUtils.IsInCurrentSandbox(parentFolder)) {
                        // The parent is moved up before it is tested, so the first folder above
                        // the sandbox boundary is also added before the loop stops.
                        parentFolder = ResilientPath.GetDirectoryName(parentFolder);
                        if (!folderHierarchiesThatNeedToBeRefreshed.Contains(parentFolder)) {
                            folderHierarchiesThatNeedToBeRefreshed.Add(parentFolder);
                        }
                    }
                } catch (Exception ex) {
                    // One bad path is traced and the loop moves on to the next.
                    RTCTrace.Exception(ex);
                }
            }

            foreach (string folder in foldersThatNeedToBeRefreshed) {
                // Folder refreshes run before any hierarchy refresh.
                Shell32.RefreshFolderInExplorer(folder);
            }

            // Sorting puts a folder before every path that starts with it, so ancestors are
            // refreshed before their descendants.
            folderHierarchiesThatNeedToBeRefreshed.Sort();
            foreach (string folder in folderHierarchiesThatNeedToBeRefreshed) {
                // Skips folders already refreshed in the loop above, so no folder is refreshed
                // twice.
                if (!foldersThatNeedToBeRefreshed.Contains(folder)) {
                    string newFullPath = ResilientPath.GetFullPath(folder);
                    Shell32.RefreshItemInExplorer(newFullPath);
                }
            }
        }
    }
}
