/*
 * Selects and queries the SCM sandbox (copy file area) that the shared SyncCache holds, and runs
 * refresh jobs on background runners that show progress dialogs. PreOp is the common first step:
 * it finds the sandbox of the first input path, makes it current in SyncCache, and resolves the
 * share root, and both versionable-ID lookups and the refresh jobs build on its result. Refreshes
 * chain together: RefreshItemsInScmWithLogin validates repository connections and then calls
 * RefreshItemsInScm, which on success schedules RefreshItemsInExplorer. Because SyncCache is a
 * single shared instance, every PreOp changes what IsCurrentSandbox and IsInCurrentSandbox report
 * afterwards. Background failures reach the user through CreateAndShowErrorDialog on the
 * dispatcher passed in the input parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.scm.ui.util;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using System.Windows;
using System.Windows.Threading;

namespace com.ibm.team.explorer.scm
{
    public static class ScmWinExplorerUtils {

        /// <summary>
        /// Makes the sandbox the current copy file area in the shared SyncCache and passes all 10
        /// units of work to the cache call; Done runs in finally even if that call throws.
        /// </summary>
        public static void SetSandBox(String sandbox, IProgressMonitor monitor) {
            SyncCache cache = SyncCache.Instance;
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.SETTING_SANDBOX, 10);
            try {
                cache.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 10)); 
            } finally {	
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns false when no current sandbox is set or the path is empty. Otherwise it defers
        /// to IsInSandbox, so the current sandbox root itself counts as not inside.
        /// </summary>
        public static bool IsInCurrentSandbox(String path) {
            SyncCache cache = SyncCache.Instance;

            String sandbox = cache.GetCopyFileArea();
            if (string.IsNullOrEmpty(sandbox) || string.IsNullOrEmpty(path)) {
                return false;
            }

            return IsInSandbox(sandbox, path);
        }

        public static bool IsInSandbox(String sandbox, String path) {
            // This check compares the path with the current sandbox from SyncCache, not with the
            // sandbox argument.
            if (IsCurrentSandbox(path)) {
                // we do not allow selecting current sandbox for this operation
                return false;
            }
            try {
                // IsChildOf raising ArgumentOutOfRangeException is traced and treated as "not a
                // child" rather than passed to the caller.
                return ResilientPath.IsChildOf(path, sandbox);
            } catch (ArgumentOutOfRangeException ignoreEx) {
                RTCTrace.Exception(ignoreEx);
                return false;
            }
        }

        /// <summary>
        /// Asks FilesystemClient which copy file area contains the path. Unlike SetSandBox, it
        /// leaves the current sandbox in SyncCache unchanged.
        /// </summary>
        public static String GetSandBoxForPath(IProgressMonitor monitor, String path) {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_SANDBOX_FOR_PATH, 10);
            try {
                return FilesystemClient.DefaultInstance.GetCopyFileArea(path);
            } finally {
                monitor.Done();
            }
        }
		
        /// <summary>
        /// Reads the current copy file area without changing it; callers treat null or empty as "no
        /// sandbox selected".
        /// </summary>
        public static String GetCurrentSandbox() {
            SyncCache cache = SyncCache.Instance;
            String sandbox = cache.GetCopyFileArea();	
            return sandbox;
        }
		
        /// <summary>
        /// Progress is split into 10 units for the lookup, 70 for setting the sandbox and 10 for
        /// the share root. Null parms returns null, which the callers treat as nothing to do.
        /// Missing or empty Paths fall through with an empty path, so the lookup finds no sandbox
        /// and the method throws.
        /// </summary>
        public static SCMDelegateOutParms PreOp(SCMDelegateInParms parms, IProgressMonitor monitor) {
            try {
			
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.SETTING_SANDBOX, 100);

                if (parms == null) {
                    return null;
                }

                // Only the first path chooses the sandbox. For example, with Paths ["C:\a\x.txt",
                // "C:\b\y.txt"], only "C:\a\x.txt" is used, both here and for the share root.
                String firstPath = parms.Paths != null && parms.Paths.Count > 0 ? parms.Paths[0] : string.Empty;

                String sandBox = GetSandBoxForPath(new SubProgressMonitor(monitor, 10), firstPath);
			
                // The sandbox must be made current before the share root is read. An empty lookup
                // result throws with the first path in the message.
                if (!string.IsNullOrEmpty(sandBox)) {
                    SetSandBox(sandBox, new SubProgressMonitor(monitor, 70));
                } else {
                    throw new Exception(string.Format(ScmWinExplorerResources.SET_SANDBOX_FAIL, firstPath));
                }

                String shareRoot = SandboxUtil.GetShareRoot(firstPath);		

                monitor.Worked(10);

                if (string.IsNullOrEmpty(shareRoot)) {
                    // An empty share root is an error, so a non-null result always carries both a
                    // sandbox and a share root.
                    throw new Exception(ScmWinExplorerResources.UNABLE_TO_GET_SHAREDIR);
                }
			
                return new SCMDelegateOutParms(sandBox, shareRoot);

            } finally {
                monitor.Done();
            }	
        }

        /// <summary>
        /// Runs PreOp first so SyncCache points at the right sandbox, then looks up an ID for every
        /// input path. It returns null only when PreOp returned null.
        /// </summary>
        public static SCMDelegateParmsVersionables GetVersionableIds(IProgressMonitor monitor, SCMDelegateInParms inparms) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GETTING_VERSIONABLE_IDS, 10);

                SCMDelegateOutParms preopOut = PreOp(inparms, new SubProgressMonitor(monitor, 80));

                if (preopOut == null) {
                    return null;
                }

                // The sandbox comes from the first path alone, but every path in inparms is looked
                // up.
                List<String> versionableIds = GetVersionableIds(preopOut.Sandbox, inparms.Paths, new SubProgressMonitor(monitor, 20));

                return new SCMDelegateParmsVersionables(preopOut.Sandbox, preopOut.Sharedir, versionableIds);
		
            } finally {
                monitor.Done();
            }
        }
	
        /// <summary>
        /// Similar to GetVersionableIds() but converts any expanded Link Versionable IDs to LinkMapping Versionable IDs in certainRTC configurations.
        /// E.g. if link player.cue.part.c is expanded as part of a file/folder operation, we need the LinkMapping versionable ID for player.cue.part.c as the 
        /// Link Versionable ID is not valid beyond the context of the client applying a local change plan  
        /// </summary>
        /// 
        public static SCMDelegateParmsVersionables GetTargetVersionableIdsForLocalChanges(SCMDelegateInParms inparms, IProgressMonitor monitor) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GETTING_VERSIONABLE_IDS, 10);

                SCMDelegateOutParms preopOut = PreOp(inparms, new SubProgressMonitor(monitor, 80));

                if (preopOut == null) {
                    return null;
                }

                // Uses the same PreOp result as GetVersionableIds; only the per-path lookup
                // differs.
                List<String> versionableIds = GetTargetVersionableIdsForLocalChanges(new SubProgressMonitor(monitor, 20), preopOut.Sandbox, inparms.Paths);

                return new SCMDelegateParmsVersionables(preopOut.Sandbox, preopOut.Sharedir, versionableIds);
		
            } finally {
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns an empty list when paths or sandbox is null. The sandbox is only checked for
        /// null and is not passed to the per-path lookups. Work is one unit per path, or 10 when
        /// the list is empty.
        /// </summary>
        public static List<String> GetVersionableIds(String sandbox, IList<String> paths, IProgressMonitor monitor) {
            try {
                List<String> versionableids = new List<String>();

                if (paths == null || sandbox == null) {
                    return versionableids;
                }

                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GETTING_VERSIONABLE_IDS, paths.Count > 0 ? paths.Count : 10);

                foreach (String path in paths) {
                    String versionableId = ResourceDTOUtil.GetVersionableID(path);
                    if (!string.IsNullOrEmpty(versionableId)) {
                        versionableids.Add(versionableId);
                    }
                    monitor.Worked(1);
                }

                // A path with no ID is skipped above, so a shorter list means at least one lookup
                // failed. For example, 3 paths giving 2 IDs throws, so a returned list always
                // pairs one-to-one with paths in order.
                if (paths.Count != versionableids.Count) {
                    throw new Exception(ScmWinExplorerResources.GET_RESOURCE_PROPS_EXCP_MSG);
                }

                return versionableids;
            } finally {
                monitor.Done();
            }
        }
	
        /// <summary>
        /// Similar to GetVersionableIds() but converts any expanded Link Versionable IDs to LinkMapping Versionable IDs in certain RTC configurations.
        /// E.g. if link player.cue.part.c is expanded as part of a file/folder operation, we need the LinkMapping versionable ID for player.cue.part.c as the 
        /// Link Versionable ID is not valid beyond the context of the client applying a local change plan  
        /// </summary>
        /// 
        public static List<String> GetTargetVersionableIdsForLocalChanges(IProgressMonitor monitor, String sandbox, IList<String> paths) {
            try {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GETTING_VERSIONABLE_IDS, 100);

                List<String> versionableids = new List<String> ();

                if (paths == null || sandbox == null) {
                    return versionableids;
                }

                foreach (String path in paths) {

                    // When handling Links this call may return more than one versionable id. If path is not a link or isn't expanded, only a single versionable id is returned
                    String[] versionableID = SyncCache.Instance.GetTargetVersionableIdsForLocalChange(path, new SubProgressMonitor(monitor, 5));

                    if (versionableID != null && versionableID.Length > 0)
                        foreach (String vid in versionableID) {
                            versionableids.Add(vid);
                    }

                }

                // When handling links there are cases where we may have more versionable ids than paths
                if (paths.Count != versionableids.Count) {
                    RTCTrace.Msg(TraceLevel.Info, "We have more versionable IDs that we have paths - presumably this remove is for a folder with file additions or deletes underneath it");
                }
			
                return versionableids;
            } finally {
                monitor.Done();
            }
        }
            
        /// <summary>
        /// Runs PreOp and collects the repository URLs of the items' paths in the background. Then,
        /// on the items' dispatcher, it validates a connection for each URL and finally starts
        /// RefreshItemsInScm. Cancellation or an exception stops the chain before any validation.
        /// </summary>
        public static void RefreshItemsInScmWithLogin(IList<FileItem> items) {

            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.REFRESH_ITEMS);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(monitorDialog) {
                IsBlocking = true,
                CanCancel = true	
            };

            // Shared by both delegates: the background step overwrites it and the completion step
            // reads it, so it starts as an empty array rather than null.
            String[] repoUrls = new List<String>().ToArray();

            runner.Run(
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunWithProgress(
                    (SCMDelegateInParms inparms, IProgressMonitor monitor) => {
                        try {

                            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                            SCMDelegateOutParms preopOut = PreOp(inparms, new SubProgressMonitor(monitor, 80));
                            // The URLs are computed for all item paths against the sandbox that
                            // PreOp chose from the first path.
                            repoUrls = FilesystemUtil.GetRepositoryURLs(preopOut.Sandbox, FileItem.GetPaths(items).ToArray(), new SubProgressMonitor(monitor, 20));
                            return preopOut;
						
                        } finally {
                            monitor.Done();
                        }
                    }
                ),
                new SCMDelegateInParms(items, monitorDialog.Dispatcher),
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunCompleted(
                    delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e) {
                        if (isCancelled) {
                            return;
                        }
				
                        if (e != null) {
                            CreateAndShowErrorDialog(inparms.Dispatcher, e);
                            return;
                        }

                        if (outparms == null || inparms == null) {
                            return;
                        }
                        // Queued with BeginInvoke, so the completion handler returns before
                        // connections are validated.
                        RunNonBlockingUiDelegate(
                            inparms.Dispatcher,
                            new ThreadStart(	
                                delegate {	
                                    if (repoUrls != null) {
                                        foreach (String repoUrl in repoUrls) {
                                            // The delegate runs on inparms.Dispatcher's thread, so
                                            // CurrentDispatcher here is that same dispatcher.
                                            RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repoUrl);
                                        }
                                        // Runs once, after every URL has been validated, and only
                                        // when repoUrls is non-null.
                                        RefreshItemsInScm(items);
                                    }
                                }
                            )
                        );
		
                    }
                )
            );

        }
	
        /// <summary>
        /// Progress is split 20/40/40: PreOp, then local sandbox changes for just the input paths,
        /// then remote changes for the whole sandbox.
        /// </summary>
        public static void RefreshItemsInScm(IList<FileItem> items) {

            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.REFRESH_ITEMS);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(monitorDialog) {
                IsBlocking = true,
                CanCancel = true	
            };

            runner.Run(
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunWithProgress(
                    (SCMDelegateInParms inparms, IProgressMonitor monitor) => {
                        try {
                            monitor = ProgressMonitorUtil.BeginWork(monitor, CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                            SCMDelegateOutParms preopOut = PreOp(inparms, new SubProgressMonitor(monitor, 20));
                            FilesystemSandboxUtil.RefreshSandboxChanges(preopOut.Sandbox, inparms.Paths, new SubProgressMonitor(monitor, 40));
                            FilesystemSandboxUtil.RefreshRemoteChanges(preopOut.Sandbox, new SubProgressMonitor(monitor, 40));
                            return preopOut;
                        } finally {
                            monitor.Done();
                        }
                    }
                ),
                new SCMDelegateInParms(items, monitorDialog.Dispatcher),
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunCompleted(
                    (SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e) => {
                        // This handler has no isCancelled check, so a cancelled run that raised no
                        // exception still goes on to refresh Explorer.
                        if (e != null) {
                            CreateAndShowErrorDialog(inparms.Dispatcher, e);
                            return;
                        }
                        // Passes the original items, not paths derived from the result, into a new
                        // scheduled runner.
                        RefreshItemsInExplorer(inparms.Items);
                    }
                )
            );
        }

        public static void RefreshItemsInExplorer(IList<FileItem> items) {
            ProgressMonitorDialog monitorDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.UPDATING_ITEMS);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner = 
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(monitorDialog) {
                    IsBlocking = true,
                    CanCancel = true	
                };
            // Schedule delays the start by 2000 in the runner's own unit before the work runs.
            runner.Schedule(
                2000,
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunWithProgress(
                    delegate (SCMDelegateInParms inparms, IProgressMonitor monitor) {

                        // Null input or a null path list ends the job before any progress work is
                        // begun.
                        if (inparms == null) {
                            return null;
                        }
					
                        if (inparms.Paths == null) {
                            return null;
                        }

                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.UPDATING_ITEMS, 100);
                        try {

                            // Spreads 100 units over the paths using integer division. For
                            // example, 3 paths give 33 each, and 150 paths give 0, which is raised
                            // to 1. The default of 10 is never reported, because the loop does not
                            // run when there are no paths.
                            int numberOfWorked = 10;

                            if (inparms.Paths != null && inparms.Paths.Count > 0) {
                                numberOfWorked = 100 / inparms.Paths.Count;
                                if (numberOfWorked <= 0) {
                                    numberOfWorked = 1;
                                }
                            }

                            foreach (String path in inparms.Paths) {

                                Shell32.RefreshItemInExplorer(path);
                                
                                monitor.Worked(numberOfWorked);
                                // Checking after each item lets the user stop between Explorer
                                // refreshes instead of only at the end.
                                ProgressMonitorUtil.CheckCancel(monitor);
                            }

                            return null;
                        } finally {
                            monitor.Done();
                        }
                    
                    }
                ),
                new SCMDelegateInParms(items, monitorDialog.Dispatcher),
                new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>.RunCompleted(
                    delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e) {
                        if (isCancelled) {
                            return;
                        }

                        if (e != null) {
                            CreateAndShowErrorDialog(inparms.Dispatcher, e);
                            return;
                        }

                        // A successful refresh needs no follow-up, so only errors are reported.
                        return;

                    }
                )
            );
        }

        public static bool IsCurrentSandbox(String path) {
            String currentSandbox = GetCurrentSandbox();
            if (string.IsNullOrEmpty(currentSandbox)) {
                return false;
            }

            // Equality goes through ResilientPath rather than a plain string compare. It is false
            // whenever no current sandbox is set.
            return ResilientPath.Equals(path, currentSandbox);
        }

        /// <summary>
        /// Queues the delegate at Normal priority and returns at once. A null dispatcher or
        /// delegate is silently ignored.
        /// </summary>
        public static void RunNonBlockingUiDelegate(Dispatcher d, Delegate dl) {
            if (d != null && dl != null) {
                d.BeginInvoke(DispatcherPriority.Normal, dl);
            }
        }

        /// <summary>
        /// Casts to Delegate so that lambdas and Action instances can use the same path.
        /// </summary>
        public static void RunNonBlockingUiDelegate(Dispatcher d, Action dl) {
            RunNonBlockingUiDelegate(d, (Delegate) dl);
        }

        /// <summary>
        /// Unlike the non-blocking variant, Invoke waits until the delegate has run on the
        /// dispatcher's thread.
        /// </summary>
        public static void RunBlockingUiDelegate(Dispatcher d, Delegate dl) {
            if (d != null && dl != null) {
                d.Invoke(DispatcherPriority.Normal, dl);
            }
        }

        public static void CreateAndShowErrorDialog(Dispatcher disp, Exception e) {
            // With no dispatcher, the error is dropped without being shown.
            if (disp == null) {
                return;
            }
            disp.BeginInvoke(
                DispatcherPriority.Normal,
                new ThreadStart(
                    delegate {
                        // Only e.Message reaches the user, wrapped in an ERROR status. The dialog
                        // is shown from the dispatcher thread.
                        ErrorDialog dlg = new ErrorDialog(
                            null, 
                            ScmWinExplorerResources.JAZZ_SCM_DIALOG_TITLE,
                            new Status(Severity.ERROR, e.Message)
                        );

                        dlg.Show();				
                    }
                )
            );
        }

        /// <summary>
        /// True only for a non-empty list with no null items, where every path lies strictly inside
        /// the current sandbox and ResourceUtil.NoneHaveSymlinkParents accepts the items.
        /// </summary>
        internal static bool IsInCurrentSandbox(List<FileItem> items) {
            if (items == null) {
                return false;
            }
            if (items.Count == 0) {
                return false;
            }

            foreach (FileItem item in items) {
                if (item == null) {
                    return false;
                }
                if (!IsInCurrentSandbox(item.Path)) {
                    return false;
                }
            }

            if (!ResourceUtil.NoneHaveSymlinkParents(items)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the mode from the shell preferences each time it is called, so a changed
        /// preference takes effect on the next call.
        /// </summary>
        public static bool IsBasicMode() {
            RTCShellPreferencesManager mgr = RTCShellPreferencesManager.DefaultInstance;
            RTCShellModePreferences prefs = mgr.GetRTCShellModePreferences();
            return prefs.IsBasicMode;
        }
    }

}
