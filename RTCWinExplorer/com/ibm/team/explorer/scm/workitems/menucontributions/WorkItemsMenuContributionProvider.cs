using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.ui;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.explorer.scm.workitems.util;
using com.ibm.team.explorer.scm.workitems.provider;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm;
using com.ibm.team.scm.workitem;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    /// <summary>
    /// Contributes one "Related Work Items" parent menu with three child actions. The parent has no
    /// action of its own and is enabled whenever any child is.
    /// </summary>
    internal class WorkItemsMenuContributionProvider
    {
        /// <summary>
        /// Group value for the parent entry only. The submenu items use their own group value of 1.
        /// </summary>
        private static int grouping = 59;

        /// <summary>
        /// Set on every GetContributions call. All the enable checks read it, so they depend on
        /// that call having run first.
        /// </summary>
        private Memoizer M;
        /// <summary>
        /// Holds the children built by the latest GetContributions call. CanShowRelatedWorkItems
        /// reports false while this is still null.
        /// </summary>
        List<ExplorerMenuItem> SubmenuItems;

        /// <summary>
        /// Always returns a one-element list. SubmenuItems is assigned before the list is returned,
        /// so the parent's enable check sees these children once the caller has the menu.
        /// </summary>
        public System.Collections.Generic.ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            M = m;

            List<ExplorerMenuItem> list = new List<ExplorerMenuItem>();

            ExplorerMenuItem parent = new ExplorerMenuItem(ScmWinExplorerWorkItemResources.RELATED_WORKITEMS,
               MenuItemType.AbstractMenu,
               new ExplorerMenuItem.ShouldEnableHandler(CanShowRelatedWorkItems),
               new ExplorerMenuItem.DoActionHandler(DoShowRelatedWorkItems),
               string.Empty,
               grouping,
               ExplorerImageCollection.GetImagePath(ImageCollection.RELATEDWORKITEMS_MENUICON));

            SubmenuItems = GetSubMenuItems();

            parent.ChildMenuItems = SubmenuItems;
            list.Add(parent);

            return list;
        }

        private List<ExplorerMenuItem> GetSubMenuItems()
        {
            // All three children share this one group value.
            int subgrouping = 1;

            List<ExplorerMenuItem> list = new List<ExplorerMenuItem>(){
            new ExplorerMenuItem(ScmWinExplorerWorkItemResources.ASSOCIATE_WORKITEM,
            MenuItemType.MenuAction,
            new ExplorerMenuItem.ShouldEnableHandler(CanShowAssociateWorkItem),
            new ExplorerMenuItem.DoActionHandler(DoAssociateWorkItem),
            ScmWinExplorerWorkItemResources.ASSOCIATE_WORKITEM_HELP,
            subgrouping,
            string.Empty),
            new ExplorerMenuItem(ScmWinExplorerWorkItemResources.REMOVE_WORKITEM,
            MenuItemType.MenuAction,
            new ExplorerMenuItem.ShouldEnableHandler(CanShowRemoveWorkItem),
            new ExplorerMenuItem.DoActionHandler(DoRemoveWorkItem),
            ScmWinExplorerWorkItemResources.REMOVE_WORKITEM_HELP,
            subgrouping,
            string.Empty),
            new ExplorerMenuItem(ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS,
             MenuItemType.MenuAction,
                 new ExplorerMenuItem.ShouldEnableHandler(CanShowShowWorkItems),
                 new ExplorerMenuItem.DoActionHandler(DoShowWorkItems),
            ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS_HELP,
            subgrouping,
            string.Empty)
            };

            return list;
        }
        /// <summary>
        /// Called to see if the "Related Work Items" (dropdown) menu should be enabled.
        /// Returns true if any of the submenus returns true, false otherwise.
        /// </summary>
        /// <param name="items">User selections</param>
        /// <returns>False if the menu is not to be displayed, else true.</returns>
        private bool CanShowRelatedWorkItems(IList<FileItem> items)
        {
            // Null only before GetContributions has run.
            if (SubmenuItems == null)
            {
                return false;
            }
            // Stops at the first enabled child. If no child is enabled, the parent is disabled
            // too.
            foreach (ExplorerMenuItem item in SubmenuItems)
            {
                if (item.ShouldEnable(items))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// We should never be here, this menu only holds the submenu items
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="items"></param>
        private void DoShowRelatedWorkItems(IntPtr hwnd, IList<FileItem> items)
        {
        }
        /// <summary>
        /// Called to see if the "Associate work items" menu should be enabled.
        /// Returns true if at least one item is selected, there is a current sandbox
        /// and all items are shared, have the same share root and are outgoing, else false.
        /// </summary>
        /// <param name="items">User selections</param>
        /// <returns>False if the menu is not to be displayed, else true.</returns>
        internal bool CanShowAssociateWorkItem(IList<FileItem> items)
        {
            // An empty selection disables the item before any sandbox lookup is made.
            if (items.Count == 0)
            {
                return false;
            }

            // A null sandbox path and an empty one both count as no sandbox.
            if (string.IsNullOrEmpty(ScmWinExplorerUtils.GetCurrentSandbox()))
            {
                return false;
            }

            // These checks read M rather than items, so items contributes only its count here.
            if (M.AllAreShared() && M.AllHaveSameShareRoot() && M.AllAreOutgoing())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called to see if "remove associated work items" menu should be enabled.
        /// Returns true if at least one item is selected, there is a current sandbox
        /// and all items are shared, have the same share root and are outgoing, else false.
        /// </summary>
        /// <param name="items">User selections</param>
        /// <returns>False if the menu is not to be displayed, else true.</returns>
        internal bool CanShowRemoveWorkItem(IList<FileItem> items)
        {
            // Same rules as CanShowAssociateWorkItem, applied in the same order.
            if (items.Count == 0)
            {
                return false;
            }

            if (string.IsNullOrEmpty(ScmWinExplorerUtils.GetCurrentSandbox()))
            {
                return false;
            }

            if (M.AllAreShared() && M.AllHaveSameShareRoot() && M.AllAreOutgoing())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Implements the Associate Work Items action. 
        /// The action is done in a separate thread so the UI is not blocked
        /// Result is returned in the onCompletion/RunCompleted.
        /// If an error occurs, display an error msg, otherwise show the work items dialog.
        /// <required>Each item represents a "associateable" file item</required>
        /// </summary>
        /// <param name="hwnd">Window handle of the parent window, obtained for each menu handler</param>
        /// <param name="items">User selections, obtained for each menu handler</param>
        internal static void DoAssociateWorkItem(IntPtr hwnd, IList<FileItem> items)
        {
            // Progress dialog without a parent. Its Dispatcher is passed in the in-parameters and
            // used for every UI call in the completion delegate.
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.ASSOCIATEWIINPROGRESS);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> or = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer);
            or.IsBlocking = true;
            or.CanCancel = true;

            or.Run(
               // operation
               delegate(SCMDelegateInParms parms, IProgressMonitor monitor)
               {
                   // Start indicating progress.
                   try
                   {
                       // BeginWork may return a different monitor, and the finally block ends
                       // whichever one it returned. PreOp gets a sub-monitor over 80 of the 100
                       // units begun here.
                       monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerWorkItemResources.ASSOCIATEWIINPROGRESS, 100);
                       return ScmWinExplorerUtils.PreOp(parms, new SubProgressMonitor(monitor, 80));
                   }
                   finally
                   {
                       // Runs even when PreOp throws.
                       monitor.Done();
                   }
               },
                   new SCMDelegateInParms(items, viewer.Dispatcher),
                   // action to be taken upon completion
                   delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                   {
                       // Cancellation ends quietly. Any exception reported together with it is not
                       // shown.
                       if (isCancelled)
                       {
                           return;
                       }
                       if (e != null)
                       {
                           ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, e);
                       }
                       else
                       {
                           // Without both parameter sets there is nothing to associate, so no
                           // dialog is shown.
                           if (inparms == null || outparms == null) return;

                           // present work items dialog
                           ScmWinExplorerUtils.RunNonBlockingUiDelegate(viewer.Dispatcher, new ThreadStart(delegate
                           {
                               // Runs through RunNonBlockingUiDelegate on the progress dialog's
                               // dispatcher, after the background operation has completed.
                               AssociateRemoveWorkItemUtility.AssociateWorkItemsWithProgress(
                                   inparms.Paths.ToArray(), outparms.Sandbox);
                           }));
                       }
                   });
        }

        /// <summary>
        /// Implements the Remove Work Items action
        /// The action is done in a separate thread so the UI is not blocked
        /// Result is returned in the onCompletion/RunCompleted.
        /// If an error occurs, display an error msg, otherwise show the remove work items dialog.
        /// <required>Each item represents a "removeable" file item</required>
        /// </summary>
        /// <param name="hwnd">Window handle of the parent window, obtained for each menu handler</param>
        /// <param name="items">User selections, obtained for each menu handler</param>        
        internal static void DoRemoveWorkItem(IntPtr hwnd, IList<FileItem> items)
        {
            // Same flow as DoAssociateWorkItem. Only the progress text and the final
            // RemoveWorkItems call differ.
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.REMOVINGWIINPROGRESS);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> or = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer);
            or.IsBlocking = true;
            or.CanCancel = true;

            or.Run(
                 // operation
                 delegate(SCMDelegateInParms parms, IProgressMonitor monitor)
                 {
                     // Start indicating progress.
                     try
                     {
                         monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerWorkItemResources.REMOVINGWIINPROGRESS, 100);
                         return ScmWinExplorerUtils.PreOp(parms, new SubProgressMonitor(monitor, 80));
                     }
                     finally
                     {
                         monitor.Done();
                     }
                 },
                     new SCMDelegateInParms(items, viewer.Dispatcher),
                     // action to be taken upon completion
                     delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                     {
                         if (isCancelled)
                         {
                             return;
                         }
                         if (e != null)
                         {
                             ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, e);
                         }
                         else
                         {
                             if (inparms == null || outparms == null) return;

                             // Remove Associated Work Item
                             ScmWinExplorerUtils.RunNonBlockingUiDelegate(viewer.Dispatcher, new ThreadStart(delegate
                             {
                                 AssociateRemoveWorkItemUtility.
                                     RemoveWorkItems(inparms.Paths.ToArray(), outparms.Sandbox, ScmWinExplorerWorkItemResources.REMOVE_WORKITEM);
                             }));
                         }
                     });
        }
        /// <summary>
        /// Called to see if the "Show associated work items" menu should be enabled.
        /// Returns true if exactly one item is selected, there is a current sandbox
        /// and the item is shared and outgoing, else false.
        /// </summary>
        /// <param name="items">User selections</param>
        /// <returns>False if the menu is not to be displayed, else true.</returns>
        private bool CanShowShowWorkItems(IList<FileItem> items)
        {
            // Unlike the associate and remove checks, exactly one selection is required. Zero
            // items and two or more both disable this entry.
            if (items.Count != 1)
            {
                return false;
            }
            else if (string.IsNullOrEmpty(ScmWinExplorerUtils.GetCurrentSandbox()))
            {
                return false;
            }
            else if (M.AllAreShared() && M.AllHaveSameShareRoot() && M.AllAreOutgoing())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Implements the Show Work Items action
        /// The action is done in a separate thread so the UI is not blocked
        /// Result is returned in the onCompletion/RunCompleted.
        /// If an error occurs, display an error msg, otherwise show the associated work items.
        /// <required>Each item represents a "showable" file item</required>
        /// </summary>   
        /// <param name="hwnd">Window handle of the parent window, obtained for each menu handler</param>
        /// <param name="items">User selections, obtained for each menu handler</param>               
        private static void DoShowWorkItems(IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> or = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer);
            or.IsBlocking = true;
            or.CanCancel = true;

            or.Run(
                     // operation
                 delegate(SCMDelegateInParms parms, IProgressMonitor monitor)
                 {
                     // PreOp receives the runner's monitor directly, without the BeginWork call
                     // and 80-unit sub-monitor used by the other two actions.
                     return ScmWinExplorerUtils.PreOp(parms, monitor);
                 },
                     new SCMDelegateInParms(items, viewer.Dispatcher),
                     // action to be taken upon completion
                     delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                     {
                         if (isCancelled)
                         {
                             return;
                         }
                         if (e != null)
                         {
                             ScmWinExplorerUtils.CreateAndShowErrorDialog(viewer.Dispatcher, e);
                         }
                         else
                         {
                             if (inparms == null || outparms == null) return;

                             // Get the associated work items
                             ScmWinExplorerUtils.RunNonBlockingUiDelegate(viewer.Dispatcher, new ThreadStart(delegate
                             {
                                 // A null parameter set was already rejected above, so Paths and
                                 // Sandbox are read from non-null objects here.
                                 AssociateRemoveWorkItemUtility.
                                 ShowWorkItems(inparms.Paths.ToArray(), outparms.Sandbox, ScmWinExplorerWorkItemResources.SHOW_ASSOCIATED_WORKITEMS);
                             }));

                         }
                     });
        }

    }
}
