using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Computes the children of tree nodes lazily: a node whose only sub items are
    /// UnresolvedChildrenPlaceholderItems gets its children from the ChildrenProviders, in the
    /// background, when it expands; they replace the placeholder on the tree's thread.
    /// </summary>
    public class PendingChildrenComputer
    {
        /// <summary>
        /// Computes children of the parent, on a worker thread; null when the parent is not one the provider knows.
        /// </summary>
        public delegate List<TreeItem> GetChildrenInBackground(TreeItem parent, IProgressMonitor monitor);

        private readonly Dispatcher dispatcher;
        private readonly HashSet<TreeItem> computing = new HashSet<TreeItem>();

        /// <param name="dispatcher">the Dispatcher of the tree, which gets the children</param>
        public PendingChildrenComputer(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public event GetChildrenInBackground ChildrenProviders;

        /// <summary>The handler of TreeViewItem.ExpandedEvent on the tree.</summary>
        public void OnNodeExpanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem node = e.OriginalSource as TreeViewItem;
            TreeItem parent = node == null ? null : (node.Header as TreeItem ?? node.DataContext as TreeItem);
            GetChildrenInBackground providers = ChildrenProviders;
            if (parent == null || providers == null || !HasPendingChildren(parent))
            {
                return;
            }
            lock (computing)
            {
                // expanding again while the children are computed asks nothing more
                if (!computing.Add(parent))
                {
                    return;
                }
            }
            Delegate[] invocationList = providers.GetInvocationList();
            OperationRunner<TreeItem, List<TreeItem>> runner = new OperationRunner<TreeItem, List<TreeItem>>(new HiddenProgressViewer());
            runner.IsBlocking = false;
            runner.Run(
                (item, monitor) => RaiseChildrenComputation(invocationList, item, monitor),
                parent,
                (item, children, isCancelled, ex) =>
                {
                    lock (computing)
                    {
                        computing.Remove(item);
                    }
                    // on failure the placeholder stays, so that expanding again tries again
                    if (!isCancelled && ex == null)
                    {
                        dispatcher.BeginInvoke(new Action(() => ReplacePlaceholders(item, children)));
                    }
                });
        }

        /// <summary>
        /// Asks each provider of the invocation list for children of the parent, in turn, and
        /// joins their answers; a provider that answers null or fails adds nothing.
        /// Throws OperationCanceledException once the monitor is cancelled.
        /// </summary>
        public static List<TreeItem> RaiseChildrenComputation(Delegate[] invocationList, TreeItem parent, IProgressMonitor monitor)
        {
            List<TreeItem> children = new List<TreeItem>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, parent.Name, invocationList.Length);
            try
            {
                foreach (Delegate provider in invocationList)
                {
                    ProgressMonitorUtil.CheckCancel(monitor);
                    try
                    {
                        List<TreeItem> result = ((GetChildrenInBackground) provider)(parent, new SubProgressMonitor(monitor, 1));
                        if (result != null)
                        {
                            children.AddRange(result);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "PendingChildrenComputer::RaiseChildrenComputation: a provider failed for " + parent.Name + ": " + ex);
                    }
                }
            }
            finally
            {
                monitor.Done();
            }
            return children;
        }

        private static bool HasPendingChildren(TreeItem parent)
        {
            lock (parent.SubItems)
            {
                if (parent.SubItems.Count == 0)
                {
                    return false;
                }
                foreach (TreeItem item in parent.SubItems)
                {
                    if (!(item is UnresolvedChildrenPlaceholderItem))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        private static void ReplacePlaceholders(TreeItem parent, List<TreeItem> children)
        {
            lock (parent.SubItems)
            {
                // the node may have been refilled meanwhile: only placeholders are replaced
                if (!HasPendingChildren(parent))
                {
                    return;
                }
                parent.Clear();
                foreach (TreeItem child in children)
                {
                    parent.Add(child);
                }
            }
        }
    }
}
