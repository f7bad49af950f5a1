using System;
using System.Collections.Generic;

using com.ibm.team.explorer.scm;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client;
using System.Threading;
using System.IO;
using com.ibm.team.repository.client;
using com.ibm.team.process.client;
using System.Windows;

using com.ibm.team.scm.ui.historyview.standalone;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.foundation.ui.explorer.utils;

namespace com.ibm.team.explorer.scm.menucontributions
{
    /// <summary>
    /// Provides the "Show History"  for team files and folders
    /// </summary>
    ///
    internal sealed class HistoryMenuProvider
    {
        /// <summary>
        /// Assigned by GetContributions and read by CanShowHistory, so GetContributions must run
        /// first.
        /// </summary>
        private Memoizer _m;

        /// <summary>
        /// Return the collection of menu commands 
        /// </summary>
        /// <param name="m">The memoizer object which bundles info about selected objs.</param>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            _m = m;

            List<ExplorerMenuItem> results = new List<ExplorerMenuItem>
                {
                    new ExplorerMenuItem(ScmWinExplorerResources.HISTORY,
                                         MenuItemType.Menuitem,
                                         CanShowHistory,
                                         DoHistory,
                                         ScmWinExplorerResources.HISTORY_HELP,
                                         59,
                                         ExplorerImageCollection.GetImagePath("history-menu.ico"))
           };
            return results;
        }

        /// <summary>
        /// Only allowed to show history when only one item is selected (no folders) 
        /// and the item located in a sandbox that has a stream outflow configured 
        /// (so that the system can determine the "from" addresses for the history).
        /// </summary>
        /// <param name="items"></param>
        internal bool CanShowHistory(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            if (items.Count != 1)
            {
                return false;
            }

            // Directories are rejected here directly from FileItem rather than through a Memoizer
            // query.
            foreach (FileItem item in items)
            {
                if (item.IsDirectory)
                {
                    return false;
                }
            }

            if (_m.AllAreShared() &&    // then it can have a stream
                _m.NoneAreNew() &&      // no need to show history for things not managed by SCM
                _m.AllResourcesUnIgnored()) // ignored items don't have history
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does the Show History command
        /// </summary>
        /// <param name="hwnd">handle if needed</param>
        /// <param name="items">The single item selected for which to get the history</param>
        internal static void DoHistory(IntPtr hwnd, IList<FileItem> items)
        {
            // The path comes from the raw selection, before PreOp runs. A null or empty list, or
            // an empty path, returns before any dialog is created.
            string fullPath = null;
            if (items != null && items.Count > 0)
            {
                fullPath = items[0].Path;
            }

            if (string.IsNullOrEmpty(fullPath))
            {
                return;
            }

            // find sandbox info and show it on ui thread
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerResources.HISTORY);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner =
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
                {
                    IsBlocking = true,
                    CanCancel = true
                };

            runner.Run((parms, monitor) =>
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(parms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            },
            new SCMDelegateInParms(items, viewer.Dispatcher),
            (inparms, outparms, isCancelled, e) =>
            {
                if (!isCancelled)
                {
                    if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }
                    if (inparms == null || outparms == null)
                    {
                        return;
                    }

                    // The history input uses the path resolved by PreOp, while the window title
                    // uses the selected path.
                    ChangeSetsFromExternalFile input = new ChangeSetsFromExternalFile(outparms.Sandbox, inparms.Paths[0]);

                    HistoryWindowManager manager = HistoryWindowManager.Instance;
                    // Without a window manager nothing is shown and no message is given.
                    if (manager == null)
                    {
                        return;
                    }

                    string file = fullPath;
                    // Keeps only the text after the last backslash, so C:\ws\src\a.txt becomes
                    // a.txt. A path without a backslash is used whole.
                    int idx = fullPath.LastIndexOf('\\');
                    if (idx >= 0)
                    {
                        file = fullPath.Substring(idx + 1);
                    }

                    if (viewer.Dispatcher != null)
                    {
                        // Posted at Normal priority so that ShowHistory runs on the dialog's UI
                        // thread. With no dispatcher the history window is never opened.
                        viewer.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new ThreadStart(delegate
                        {
                            manager.ShowHistory(file, input);
                        }));
                    }
                }
            });
        }
    }
}
