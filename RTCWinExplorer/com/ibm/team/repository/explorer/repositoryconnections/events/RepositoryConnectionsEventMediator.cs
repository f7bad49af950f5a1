/*
 * Serves as one shared hub where the Windows RTC connections tree raises events and other
 * components subscribe to them. The loaded notification goes to each subscriber in turn, and an
 * error in one handler is trapped per handler. Expansion events gather child TreeItems from all
 * subscribers through PendingChildrenComputer. Context-menu, double-click, key and drag events are
 * forwarded directly with the original sender and arguments. Each raise reads the subscriber list
 * as it stands at that moment, so a component must subscribe before the matching Raise call to
 * take part.
 */
using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Controls;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.events;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.repository.explorer.repositoryconnections.events
{
    public class RepositoryConnectionsEventMediator
    {
        /// <summary>
        /// This is created on first access to DefaultInstance. lockInstance serialises the null
        /// check so that two threads cannot each create a mediator with separate event lists.
        /// </summary>
        private static RepositoryConnectionsEventMediator instance = null;
        private static object lockInstance = new object();

        /// <summary>
        /// The constructor is private, so DefaultInstance is the only way to get a mediator, and
        /// every raiser and subscriber shares the same event fields.
        /// </summary>
        private RepositoryConnectionsEventMediator() { }

        public static RepositoryConnectionsEventMediator DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (null == instance)
                    {
                        instance = new RepositoryConnectionsEventMediator();
                    }
                }
                return (instance);
            }
        }

        public event EventHandler<TreeLoadedEventArgs> WindowsRTCConnectionsLoaded;
        public void RaiseWindowsRTCConnectionsLoaded(TreeLoadedEventArgs args)
        {

            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionsEventMediator::RaiseWindowsRTCConnectionsLoaded: Raising Windows RTC Connections Loaded");
            if (WindowsRTCConnectionsLoaded != null)
            {
                // The subscriber list is copied once and each handler is invoked separately.
                // DynamicInvoke wraps a handler's exception in TargetInvocationException, which
                // the catch logs as a warning, and the remaining handlers still run.
                Delegate[] delegates = WindowsRTCConnectionsLoaded.GetInvocationList();
                foreach (Delegate d in delegates)
                {
                    try
                    {
                        d.DynamicInvoke(new object[] { this, args });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "RepositoryConnectionsEventMediator::RaiseWindowsRTCConnectionsLoaded: Error responding to RTC Connections Loaded : " + e.ToString());
                    }

                }
            }
            // This completion message is logged even when nobody subscribed.
            RTCTrace.Msg(TraceLevel.Info, "RepositoryConnectionsEventMediator::RaiseWindowsRTCConnectionsLoaded: Completed RTC Connections Loaded");
        }

        public event PendingChildrenComputer.GetChildrenInBackground WindowsRTCNodeExpanded;

        /// <summary>
        /// Fire an event to aggregate the results of expanding the Windows RTC tree.
        /// </summary>
        public List<TreeItem> RaiseWindowsRTCNodeExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            // The invocation list is handed to RaiseChildrenComputation, which returns the
            // combined children. With no subscribers the method returns a new empty list instead
            // of null, so callers can iterate the result without a null check.
            if (WindowsRTCNodeExpanded != null)
            {
                Delegate[] invocationList = WindowsRTCNodeExpanded.GetInvocationList();
                return PendingChildrenComputer.RaiseChildrenComputation(invocationList, parent, monitor);
            }

            return new List<TreeItem>();
        }


        public event PendingChildrenComputer.GetChildrenInBackground MyWorkspacesWindowsRTCExpanded;
        /// <summary>
        /// Fire an event to aggregate the results of expanding the My Workspaces node in the Windows RTC tree.
        /// </summary>
        public List<TreeItem> RaiseMyWorkspacesWindowsRTCExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            // This follows the same pattern as RaiseWindowsRTCNodeExpandedEvent but uses the My
            // Workspaces node's own subscriber list.
            if (MyWorkspacesWindowsRTCExpanded != null)
            {
                Delegate[] invocationList = MyWorkspacesWindowsRTCExpanded.GetInvocationList();
                return PendingChildrenComputer.RaiseChildrenComputation(invocationList, parent, monitor);
            }

            return new List<TreeItem>();
        }

        public event PendingChildrenComputer.GetChildrenInBackground SandboxRootWindowsRTCExpanded;
        /// <summary>
        /// Fire an event to aggregate the results of expanding the sandbox root node in the Windows RTC tree.
        /// </summary>
        public List<TreeItem> RaiseSandboxRootWindowsRTCExpandedEvent(TreeItem parent, IProgressMonitor monitor)
        {
            // This follows the same pattern again, for subscribers to the sandbox root node.
            if (SandboxRootWindowsRTCExpanded != null)
            {
                Delegate[] invocationList = SandboxRootWindowsRTCExpanded.GetInvocationList();
                return PendingChildrenComputer.RaiseChildrenComputation(invocationList, parent, monitor);
            }

            return new List<TreeItem>();
        }


        public event ContextMenuEventHandler ContextMenuWindowsRTCOpening;
        public void RaiseContextMenuWindowsRTCOpeningEvent(Object sender, ContextMenuEventArgs e)
        {
            // These forwarders invoke the multicast delegate directly, unlike the loaded event. An
            // exception in one handler therefore stops the later handlers and propagates to the
            // caller.
            if (null != ContextMenuWindowsRTCOpening)
            {
                ContextMenuWindowsRTCOpening(sender, e);
            }
        }

        public event MouseButtonEventHandler WindowsRTCNodeDoubleClicked;
        public void RaiseWindowsRTCNodeDoubleClickedEvent(Object sender, MouseButtonEventArgs e)
        {
            if (null != WindowsRTCNodeDoubleClicked)
            {
                WindowsRTCNodeDoubleClicked(sender, e);
            }
        }
        public event KeyEventHandler WindowsRTCNodeEnterKeyClicked;
        public void RaiseWindowsRTCNodeEnterKeyClickedEvent(Object sender, KeyEventArgs e)
        {
            if (null != WindowsRTCNodeEnterKeyClicked)
            {
                // The KeyEventArgs object is forwarded unchanged, so a subscriber that sets
                // Handled marks the original routed key event as handled.
                WindowsRTCNodeEnterKeyClicked(sender, e);
            }
        }

        public event KeyEventHandler WindowsRTCNodeDeleteKeyClicked;
        public void RaiseWindowsRTCNodeDeleteKeyClickedEvent(Object sender, KeyEventArgs e)
        {
            if (null != WindowsRTCNodeDeleteKeyClicked)
            {
                WindowsRTCNodeDeleteKeyClicked(sender, e);
            }
        }

        public event MouseEventHandler OnDragTreeViewItem;
        public void RaiseOnDragTreeViewItemEvent(Object sender, MouseEventArgs e)
        {
            if (null != OnDragTreeViewItem)
            {
                // Sender and MouseEventArgs pass through as received, so subscribers read pointer
                // position and button state from the tree's own event.
                OnDragTreeViewItem(sender, e);
            }
        }

    }

}
