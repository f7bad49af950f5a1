/*
 * Supplies two context menu entries, Accept and Accept Baselines, whose enable checks query the
 * Memoizer passed to GetContributions. Both actions share one pipeline. A blocking, cancellable
 * progress dialog runs ScmWinExplorerUtils.PreOp on the selected items in the background, yielding
 * the sandbox and share directory. The completion callback then reads the accept preferences and
 * starts an AcceptVersionablesHandler through the progress dialog's dispatcher. The actions differ
 * only in whether change sets or baselines are accepted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.ui.util;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using System;
using com.ibm.team.foundation.core.explorer.preferences;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.explorer;
using com.ibm.team.foundation.ui.explorer.utils;

namespace com.ibm.team.explorer.scm.menucontributions
{
    sealed class DeliverAcceptMenuProvider
    {
        /// <summary>
        /// Both entries use the same grouping value, so they are grouped together in the menu.
        /// </summary>
        private static int grouping = 52;
         /// <summary>
         /// Stays null until GetContributions runs; the instance CanShow checks read it, so they
         /// need that call first.
         /// </summary>
         Memoizer M = null;

        /// <summary>
        /// Each call overwrites M, and the enable handlers are bound to this instance, so menu
        /// items from earlier calls also consult the latest Memoizer.
        /// </summary>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            M = m;
            return new List<ExplorerMenuItem>
            {
                new ExplorerMenuItem(ScmWinExplorerResources.ACCEPT,
                                    MenuItemType.MENUITEM,
                                    new ExplorerMenuItem.ShouldEnableHandler(CanShowAccept),
                                    new ExplorerMenuItem.DoActionHandler(DoAccept),
                                    ScmWinExplorerResources.ACCEPT_HELP,
                                    grouping,
                                    ExplorerImageCollection.GetImagePath(ImageCollection.ACCEPT_MENUICON)),

                //Accept Baseline
                            new ExplorerMenuItem(ScmWinExplorerResourcesUtil.ACCEPT_BASELINES,
                                    MenuItemType.MENUITEM,
                                    new ExplorerMenuItem.ShouldEnableHandler(CanShowAcceptBaselines),
                                    new ExplorerMenuItem.DoActionHandler(DoAcceptBaselines),
                                    ScmWinExplorerResourcesUtil.ACCEPT_BASELINES_HELP,
                                    grouping,
                                    String.Empty),
            };
        }

        /// <summary>
        /// The decision comes from M, not from items. All entries must be shared, and then either
        /// all share one share root and are incoming, or all are folders with no symlinks and no
        /// .jazz folders.
        /// </summary>
        internal bool CanShowAccept(IList<FileItem> items)
        {
            if (M.PreRequisiteChecksFailed()) return false;

            if (M.AllAreShared())
            {
                //all have the same share root and all of the files are incoming ( - generic incoming )
                if ((M.AllHaveSameShareRoot() && M.AllAreIncoming() )
                    //all are folders and none symlinks and no .jazz folders
                    ||
                    (M.AllAreFolders() && M.NoneAreSymlinks() && !M.HasDotJazzFolders()) )
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Runs PreOp under a blocking, cancellable progress dialog, then accepts change sets only
        /// for the selected paths.
        /// </summary>
        internal static void DoAccept(IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.ACCEPTING_CHANGES);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> monitorexamples = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progressMonitorDialog) { IsBlocking = true, CanCancel = true };
            monitorexamples.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
            {
                // The finally block calls monitor.Done even when PreOp throws.
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            }, 
            new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher),
            delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
            {
                // Cancellation ends quietly. An exception is shown in an error dialog on the
                // progress dialog's dispatcher. Missing parameters end without any message.
                if (isCancelled) return;
                if (e != null)
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(progressMonitorDialog.Dispatcher, e);
                    return;
                }

                if (inparms == null || outparms == null) return;
                AcceptScmPreferences acceptScmPrefs;
                // Preferences are read when PreOp completes, so changes made while it was running
                // are used.
                GetAcceptScmPrefs(out acceptScmPrefs);
                
                ScmWinExplorerUtils.RunNonBlockingUiDelegate(progressMonitorDialog.Dispatcher, new ThreadStart(
                delegate
                {
                    AcceptParameters parms = new AcceptParameters();
                    parms.sandbox = outparms.Sandbox;
                    parms.shareDir = outparms.Sharedir;
                    // Only incoming change sets are accepted; baselines are excluded.
                    parms.includeBaselines = false;
                    parms.includeChangesets = true;
                    parms.versionables = inparms.Paths.ToArray();
                    parms.acceptScmPrefs = acceptScmPrefs;
                    AcceptVersionablesHandler handler = new AcceptVersionablesHandler(parms);
                    handler.ExecuteCommandExplicitly(null);

                }));
            }
            );
        }

        /// <summary>
        /// Needs exactly one selected item, e.g. selecting two items returns false at once. That
        /// item must be a top-level, shared folder with no symlink and no .jazz folder.
        /// </summary>
        internal bool CanShowAcceptBaselines(IList<FileItem> items)
        {
            if (M.PreRequisiteChecksFailed()) return false;

            if (items.Count != 1 ) return false; //must have 1 selected item
            if (!M.HasTopLevelItem()) return false; //must have 1 top level item (folder or file)
            
            //if all are toplevel folders and all in the containing share tree and none are symlinks and no .jazz dirs
            if ( M.AllAreTopLevelFolders() &&  M.AllAreShared() &&  M.NoneAreSymlinks() && ! M.HasDotJazzFolders())
                return true;           

            return false;
        }


        /// <summary>
        /// Uses the same pipeline as DoAccept; only the accept flags set in the UI delegate differ.
        /// </summary>
        internal static void DoAcceptBaselines(IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.ACCEPTING_CHANGES);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> monitorexamples = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progressMonitorDialog) { IsBlocking = true, CanCancel = true };
            monitorexamples.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            }, 
            new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher),
            delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
            {
                if (isCancelled) return;
                if (e != null)
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(progressMonitorDialog.Dispatcher, e);
                    return;
                }

                if (inparms == null || outparms == null) return;
                AcceptScmPreferences acceptScmPrefs;
                GetAcceptScmPrefs(out acceptScmPrefs);

                ScmWinExplorerUtils.RunNonBlockingUiDelegate(progressMonitorDialog.Dispatcher, new ThreadStart(
                delegate
                {
                    AcceptParameters parms = new AcceptParameters();
                    parms.sandbox = outparms.Sandbox;
                    parms.shareDir = outparms.Sharedir;
                    // Baselines are accepted instead of change sets, the reverse of DoAccept.
                    parms.includeBaselines = true;
                    parms.includeChangesets = false;
                    parms.versionables = inparms.Paths.ToArray();
                    parms.acceptScmPrefs = acceptScmPrefs;
                    AcceptVersionablesHandler handler = new AcceptVersionablesHandler(parms);
                    handler.ExecuteCommandExplicitly(null);
                }));
            }
            );
        }

        /// <summary>
        /// WarnForMoreDeliverOrAccept is passed straight through. CheckInBeforeAccept true maps to
        /// SHOWDIALOG and false to IGNORE.
        /// </summary>
        private static void GetAcceptScmPrefs(out AcceptScmPreferences acceptScmPrefs)
        {
            var preferencesManager = RTCShellPreferencesManager.DefaultInstance;
            var preferences = preferencesManager.GetSourceControlPreferences();
            acceptScmPrefs = new AcceptScmPreferences(preferences.WarnForMoreDeliverOrAccept, (preferences.CheckInBeforeAccept ? AcceptScmPreferences.PendingChangesOption.SHOWDIALOG : AcceptScmPreferences.PendingChangesOption.IGNORE));
        }
    }
}
