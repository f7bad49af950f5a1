/*
 * Supplies the four sandbox entries of the Explorer context menu: set, refresh, unset and repair.
 * Each entry pairs an enable predicate with an action, and every predicate requires exactly one
 * non-null selected item. Each action opens a progress dialog and runs a blocking, cancelable
 * OperationRunner. Its work delegate only begins and ends a progress monitor, or for refresh
 * returns at once. Its completion delegate then queues the real sandbox call on the dialog's
 * dispatcher. CanShowSetSandbox stores the enclosing sandbox path in _sandboxPath, and
 * DoSetSandbox reads it, so the enable check must run on the same instance before the set action.
 */
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.usercontrols;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.wpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;

namespace com.ibm.team.explorer.scm.menucontributions {
    internal sealed class SandboxMenuProvider {

        /// <summary>
        /// Builds the items in a fixed order: set, refresh, unset, repair. The repair item uses the
        /// background selection context, while the other three use the container context. Unset
        /// passes String.Empty for both help text and icon, and repair passes it for the icon.
        /// </summary>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m) {

            ICollection<ExplorerMenuItem> c = new List<ExplorerMenuItem>()
            {
                new ExplorerMenuItem(ScmWinExplorerResources.SET_SANDBOX, MenuItemType.Menuitem, new ExplorerMenuItem.ShouldEnableHandler(CanShowSetSandbox), new ExplorerMenuItem.DoActionHandler(DoSetSandbox), ScmWinExplorerResources.SET_SANDBOX_HELP, (int)ExplorerMenuItem.SelectionContext.MULTILEVEL_CONTAINER_CONTEXT, ExplorerImageCollection.GetImagePath("set-sandbox-menu.ico")),
                new ExplorerMenuItem(ScmWinExplorerResources.REFRESH, MenuItemType.Menuitem, new ExplorerMenuItem.ShouldEnableHandler(CanShowRefreshSandbox), new ExplorerMenuItem.DoActionHandler(DoRefreshSandbox), ScmWinExplorerResources.REFRESH_SANDBOX_HELP , (int)ExplorerMenuItem.SelectionContext.MULTILEVEL_CONTAINER_CONTEXT, ExplorerImageCollection.GetImagePath("refresh-menu.ico")),
                new ExplorerMenuItem(ScmWinExplorerResources.Unset, MenuItemType.Menuitem, new ExplorerMenuItem.ShouldEnableHandler(CanShowUnsetSandbox), new ExplorerMenuItem.DoActionHandler(DoUnsetSandbox), String.Empty , (int)ExplorerMenuItem.SelectionContext.MULTILEVEL_CONTAINER_CONTEXT, String.Empty),
                new ExplorerMenuItem(ScmWinExplorerResources.Repair, MenuItemType.Menuitem, new ExplorerMenuItem.ShouldEnableHandler(CanShowRepairSandbox), new ExplorerMenuItem.DoActionHandler(DoRepairSandbox), ScmWinExplorerResources.RepairSandboxMetadataHelp, (int)ExplorerMenuItem.SelectionContext.MULTILEVEL_CONTAINER_BACKGROUND_CONTEXT, String.Empty) 
            };

            return c;
        }
        /// <summary>
        /// Returns false for zero or several items, a null item, a symbolic link, or a path that is
        /// the current sandbox or inside it. When evaluation gets as far as the ancestor search, it
        /// also sets _sandboxPath as a side effect.
        /// </summary>
        internal Boolean CanShowSetSandbox(IList<FileItem> items) {
            if (items.Count != 1) { return false; }
            if (items[0] == null) { return false; }
            try {
                // If the symlink test throws, the exception is only traced and the remaining
                // checks still run.
                if (SymbolicLinkUtil.IsPathSymlink(items[0].Path)) {
                    return false;
                }
            }
            catch(Exception e) {
                RTCTrace.Exception(e);
            }
            if (ScmWinExplorerUtils.IsCurrentSandbox(items[0].Path) || ScmWinExplorerUtils.IsInCurrentSandbox(items[0].Path)) { return false; }
            try {
                DirectoryInfo di = new DirectoryInfo(items[0].Path);
                // The search starts at the parent, so the selected folder's own .jazz folder is
                // not considered. For example, selecting C:\ws\proj inside sandbox C:\ws stores
                // C:\ws. A drive root has a null parent, so the search returns null.
                _sandboxPath = GetSandboxFromPath(di.Parent);
                // When no ancestor sandbox is found, a plain file disables the item and only a
                // directory enables it.
                if (String.IsNullOrEmpty(_sandboxPath)) {
                    //If we are here directoy is isolated, but if directory is a folder lets allow it to become a sandbox.
                    // I.e. handle cases where .jazz was deleted.
                    if ((di.Attributes & System.IO.FileAttributes.Directory).Equals(System.IO.FileAttributes.Directory))
                        return true;
                    else
                        return false;
                }
                else {
                    return true;
                }
            }
            catch (Exception e) {
                // Any I/O failure here disables the item, for example a path that no longer exists
                // or cannot be read.
                RTCTrace.Exception(e);
                return false;
            }
        }
        /// <summary>
        /// The actual choice between setting and creating a sandbox happens in the completion
        /// delegate on the UI dispatcher, not in the work delegate.
        /// </summary>
        private void DoSetSandbox(IntPtr hwnd, IList<FileItem> items) {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.SET_SANDBOX);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> or = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dialog) { IsBlocking = true, CanCancel = true };
            or.Run(
                delegate(SCMDelegateInParms inparm, IProgressMonitor monitor) //work to be done
                {
                    try {
                        monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                                UiUtilsCommonResources.Operation_in_progress,
                                                                100);
                    }
                    finally {
                        monitor.Done();
                    }
                    return null;
                },
                new SCMDelegateInParms(items, dialog.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, System.Exception exp) //work is done
                {
                    // Queued without blocking on the dispatcher of the progress dialog, so the
                    // sandbox call or the wizard runs on that UI thread.
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                                                                 delegate() {
                                                                     //If _sandboxPath is not null, it means we selected a file or a folder inside of a sandbox, 
                                                                     //if the items[0].Path is our current sandbox, then we have to avoid going to the setSandboxWithRefresh
                                                                     String sandboxPath = (!String.IsNullOrEmpty(_sandboxPath))? _sandboxPath : items[0].Path;
                                                                     // If SandboxUtil reports an existing sandbox at that
                                                                     // path, it is set and refreshed directly. Otherwise
                                                                     // the new-sandbox wizard opens with the path preset.
                                                                     bool isCurrent = SandboxUtil.IsAnExistingSandbox(sandboxPath);
                                                                     if (isCurrent) {
                                                                         FilesystemSandboxUtil.SetSandboxWithRefresh(sandboxPath, ScmWinExplorerResources.SET_SANDBOX);
                                                                     }
                                                                     else {
                                                                         NewSandboxWizard sandboxWiz = new NewSandboxWizard(null, sandboxPath);
                                                                         WPFUtil.ShowModalDialogOverridableByChildren(sandboxWiz);
                                                                     }
                                                                 });
                });

        }

        /// <summary>
        /// Enabled only when the single item is the current sandbox root itself. A folder inside
        /// that sandbox fails IsCurrentSandbox and disables the item.
        /// </summary>
        internal static Boolean CanShowRefreshSandbox(IList<FileItem> items) {
            if (items.Count != 1) { return false; }
            if (items[0] == null) { return false; }
            if (ScmWinExplorerUtils.IsCurrentSandbox(items[0].Path)) { return true; }
            return false;
        }

        /// <summary>
        /// The work delegate returns immediately. The refresh of the sandbox and its remote changes
        /// runs afterwards through the dispatcher.
        /// </summary>
        internal static void DoRefreshSandbox(IntPtr hwnd, IList<FileItem> items) {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.REFRESH);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> or = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dialog) { IsBlocking = true, CanCancel = true };
            or.Run(
                delegate(SCMDelegateInParms inparm, IProgressMonitor monitor) //work to be done
                {
                    return null;
                },
                new SCMDelegateInParms(items, dialog.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, System.Exception exp) //work is done
                {
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                                                                 delegate() {
                                                                     // Uses items captured by the closure rather than
                                                                     // inparms, so it refreshes the same first item that
                                                                     // CanShowRefreshSandbox checked.
                                                                     FilesystemSandboxUtil.RefreshSandboxAndRemoteChangesWithProgress(items[0].Path);
                                                                 });
                });

        }
        /// <summary>
        /// Same rule as refresh: exactly one non-null item, and it must be the current sandbox
        /// root.
        /// </summary>
        private static Boolean CanShowUnsetSandbox(IList<FileItem> items) {
            if (items.Count != 1) { return false; }
            if (items[0] == null) { return false; }
            if (ScmWinExplorerUtils.IsCurrentSandbox(items[0].Path)) { return true; }
            return false;
        }
        /// <summary>
        /// Repairs metadata for the selected sandbox root once the monitor has begun and finished.
        /// The repair call itself runs on the dialog's dispatcher.
        /// </summary>
        private static void DoRepairSandbox(IntPtr hwnd, IList<FileItem> items) {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.Repair);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> or = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dialog) { IsBlocking = true, CanCancel = true };
            or.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor) //work to be done
                {
                    try {
                        monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                                UiUtilsCommonResources.Operation_in_progress,
                                                                100);
                    }
                    finally {
                        monitor.Done();
                    }
                    return null;
                },
                new SCMDelegateInParms(items, dialog.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, System.Exception exp) //work is done
                {
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                                                                 delegate() {
                                                                     // Passes null as the first argument and the captured
                                                                     // first item's path as the sandbox location.
                                                                     RepairUtil.RepairMetadata(null, items[0].Path);
                                                                 });
                });
        }
        /// <summary>
        /// Same rule as refresh and unset: exactly one non-null item, and it must be the current
        /// sandbox root.
        /// </summary>
        private static Boolean CanShowRepairSandbox(IList<FileItem> items) {
            if (items.Count != 1) { return false; }
            if (items[0] == null) { return false; }
            if (ScmWinExplorerUtils.IsCurrentSandbox(items[0].Path)) { return true; }
            return false;
        }

        /// <summary>
        /// Disconnects the selected sandbox root after the progress dialog completes. The
        /// disconnect is queued on the dialog's dispatcher.
        /// </summary>
        private static void DoUnsetSandbox(IntPtr hwnd, IList<FileItem> items) {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.Unset);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> or = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(dialog) { IsBlocking = true, CanCancel = true };
            or.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor) //work to be done
                {
                    try {
                        monitor = ProgressMonitorUtil.BeginWork(monitor,
                                                                UiUtilsCommonResources.Operation_in_progress,
                                                                100);
                    }
                    finally {
                        monitor.Done();
                    }
                    return null;
                },
                new SCMDelegateInParms(items, dialog.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, System.Exception exp) //work is done
                {
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                                                                 delegate() {
                                                                     FilesystemSandboxUtil.DisconnectSandbox(items[0].Path);
                                                                 });
                });
        }

        #region Utilities
        /// <summary>
        /// Given a directory, determine if this directory is a sandbox, if not, it will verify its ancestors.
        /// </summary>
        /// <param name="directory">The directory to start the search from.</param>
        /// <returns>The full path of the sandbox, or null if none was found.</returns>
        internal static String GetSandboxFromPath(DirectoryInfo directory) {
            // Walks upward one level at a time, so the nearest enclosing sandbox wins. For
            // example, from C:\a\b\c with a .jazz folder under C:\a, it checks c, then b, then a,
            // and returns C:\a. Exceptions from GetDirectories, such as access denied, are not
            // caught here and reach the caller.
            while (directory != null) {
                // The wildcard is only a cheap prefilter over direct children. IsDotJazzFolder
                // decides whether a matching folder really marks a sandbox.
                DirectoryInfo[] subDirs = directory.GetDirectories(".jazz*", SearchOption.TopDirectoryOnly);
                foreach (DirectoryInfo subdir in subDirs) {
                    if (SandboxUtil.IsDotJazzFolder(subdir.FullName)) {
                        return directory.FullName;
                    }
                }
                directory = directory.Parent;
            }
            return null;
        }
        /// <summary>
        /// Written only when CanShowSetSandbox reaches the ancestor search, and there it becomes
        /// null if no sandbox is found. Early returns, such as for a multi-item selection or the
        /// current sandbox, leave the previous value in place.
        /// </summary>
        private String _sandboxPath = String.Empty;
        #endregion
    }
}
