using System;
using System.Collections.Generic;

using com.ibm.team.explorer.scm;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.process.client;
using System.Windows;

using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.ui.explorer.utils;

namespace com.ibm.team.explorer.scm.menucontributions
{
    /// <summary>
    /// Provides the "Accept"  for team files and folders.
    /// </summary>
    ///
    internal sealed class AcceptMenuProvider
    {
        /// <summary>
        /// Set by GetContributions and read by CanShowAccept, so GetContributions must run first.
        /// </summary>
        private Memoizer _m;

        /// <summary>
        /// Return the collection of menu commands 
        /// </summary>
        /// <param name="m">The memoizer object which bundles info about selected objs.</param>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            _m = m;

            // The help context 45 is passed as a literal; HelpContextEnum has no member with that
            // value.
            List<ExplorerMenuItem> results = new List<ExplorerMenuItem>
                {
                    new ExplorerMenuItem(ScmWinExplorerResources.ACCEPT,
                                         MenuItemType.Menuitem,
                                         CanShowAccept,
                                         DoAccept,
                                         ScmWinExplorerResources.ACCEPT_HELP,
                                         45,
                                         ExplorerImageCollection.GetImagePath("accept-menu.ico"))
           };

            return results;
        }

        /// <summary>
        /// At least some item in the list is shared to stream.  Get the incoming chgsets and prepare
        /// to do the accept.
        /// </summary>
        /// <param name="items"></param>
        internal bool CanShowAccept(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // Every item must be shared before either case below applies.
            if (_m.AllAreShared())
            {
                if ((_m.AllHaveSameShareRoot() && _m.AllAreIncoming()) ||
                    (_m.AllAreFolders() && _m.NoneAreSymlinks() && !_m.HasDotJazzFolders()))
                    // if it's a root, we need some other REST method to return an "incoming state" since 
                    // we don't have the file nodes needed to compute the Incoming state
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs PreOp in the background under a blocking, cancellable progress dialog, then runs
        /// the accept handler on the dialog's dispatcher.
        /// </summary>
        internal static void DoAccept( IntPtr hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, ScmWinExplorerResources.ACCEPTING_CHANGES);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = 
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
                {
                    IsBlocking = true,
                    CanCancel = true
                };

            runner.Run((inparms , monitor) =>
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    // Done runs even when PreOp throws.
                    monitor.Done();
                }
            },
            new SCMDelegateInParms(items, viewer.Dispatcher),
            (inparms, outparms, isCancelled, e) =>
            {
                // A cancelled run shows nothing, not even an error.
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
                    
                    // Preferences are read before the UI delegate is queued, and the delegate
                    // captures them.
                    AcceptScmPreferences acceptScmPrefs;
                    GetAcceptScmPrefs(out acceptScmPrefs);

                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                        delegate
                        {
                            com.ibm.team.scm.ui.util.AcceptParameters parms = new com.ibm.team.scm.ui.util.AcceptParameters();
                            parms.sandbox = outparms.Sandbox;
                            parms.shareDir = outparms.Sharedir;
                            // The paths come from the selection; the sandbox and share dir come
                            // from PreOp.
                            parms.versionables = inparms.Paths;
                            parms.acceptScmPrefs = acceptScmPrefs;

                            AcceptVersionablesHandler handler = new AcceptVersionablesHandler(parms);
                            handler.ExecuteCommandExplicitly(null);
                    });
                }
            });
        }

        /// <summary>
        /// Get the accept scm prefs from the Preferences object.  This calls the eclipse preferences object
        /// which is a holdover from the eclipse pers pane.
        /// </summary>
        /// <param name="acceptScmPrefs"></param>
        private static void GetAcceptScmPrefs(out AcceptScmPreferences acceptScmPrefs)
        {
            RTCShellPreferencesManager shellMgr = RTCShellPreferencesManager.DefaultInstance;
            SourceControlPreferences prefs = shellMgr.GetSourceControlPreferences();

            // If CheckInBeforeAccept is true, all pending changes are checked in first; if false,
            // they are ignored.
            AcceptScmPreferences.PendingChangesOption pendingChangesOption = prefs.CheckInBeforeAccept ? AcceptScmPreferences.PendingChangesOption.CHECKIN_ALL : AcceptScmPreferences.PendingChangesOption.IGNORE;
            bool isPrompt = prefs.WarnForMoreDeliverOrAccept;

            acceptScmPrefs = new AcceptScmPreferences(isPrompt, pendingChangesOption);
        }
    }
}
