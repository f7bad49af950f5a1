/*
 * Supplies the Explorer menu entries that start or connect a work area and refresh it.
 * GetContributions stores the memoizer and returns three items. The first two share a label, help
 * text and order value but have different visibility predicates, so one visible entry does one of
 * two jobs depending on the selection. CanShowStartWorkArea records the sandbox it finds in
 * _sandboxPath, and DoStartWorkArea reads that field later, so the predicate has to run before the
 * action on the same instance. Both actions run through a blocking, cancellable OperationRunner
 * with a progress dialog and finish their work on the dialog's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.explorer.scm.menucontributions
{
    /// <summary>
    /// SCM WorkArea Explorer menu contribution
    /// For new commands in the SCM version of sandbox
    /// </summary>
    internal sealed class WorkAreaMenuContribution
    {
        /// <summary>
        /// Memoizer handed to GetContributions; CanShowConnect dereferences it, so it must be set
        /// first.
        /// </summary>
        private Memoizer _m;

        /// <summary>
        /// Sandbox root found for the last selection checked by CanShowStartWorkArea, or empty when
        /// none was found; DoStartWorkArea prefers it over the selected path.
        /// </summary>
        private string _sandboxPath = string.Empty;

        /// <summary>
        /// Contribute menus and actions for all of the other (filesystem) services
        /// </summary>
        /// <returns></returns>
        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            _m = m;
            // Create menu items
            ICollection<ExplorerMenuItem> menuItems = new List<ExplorerMenuItem>
            {
                // start work area
                new ExplorerMenuItem(
                    ScmWinExplorerResources.StartWorkArea,
                    MenuItemType.Menuitem,
                    CanShowStartWorkArea,
                    DoStartWorkArea,
                    ScmWinExplorerResources.StartWorkAreaHelp,
                    39,
                    ExplorerImageCollection.GetImagePath("set-sandbox-menu.ico")),

                new ExplorerMenuItem(
                    ScmWinExplorerResources.StartWorkArea,
                    MenuItemType.Menuitem,
                    CanShowConnect,
                    DoConnect,
                    ScmWinExplorerResources.StartWorkAreaHelp,
                    39,
                    ExplorerImageCollection.GetImagePath("set-sandbox-menu.ico")),

                // refresh
                new ExplorerMenuItem(
                    ScmWinExplorerResources.REFRESH_WORK_AREA,
                    MenuItemType.Menuitem,
                    SandboxMenuProvider.CanShowRefreshSandbox,
                    SandboxMenuProvider.DoRefreshSandbox,
                    ScmWinExplorerResources.REFRESH_WORK_AREA_HELP,
                    39,
                    ExplorerImageCollection.GetImagePath("refresh-menu.ico"))
            };
            return menuItems;
        }

        private bool CanShowConnect(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }
            // Connect is offered only when the memoizer reports every item in one sandbox and all
            // shared, but not all connected, so a fully connected selection hides it.
            if (_m.AllAreInSameSandbox() && _m.AllAreShared() && !_m.AllAreConnected())
            {
                return true;
            }
            return false;
        }
        
        private static void DoConnect(nint hwnd, IList<FileItem> items)
        {
            // The dialog is created first because its dispatcher goes into the in-parameters and
            // is later used to run UI work and validate connections.
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(null, ScmWinExplorerResources.StartWorkArea);
            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> wipOperation = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(pmd)
            {
                IsBlocking = true,
                CanCancel = true
            };

            wipOperation.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
                {
                    try
                    {
                        // The background step gives all 100 work units to PreOp through a
                        // sub-monitor; the finally block closes the monitor even when PreOp
                        // throws.
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 100);
                        SCMDelegateOutParms results = ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100)); 
                        return results;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new SCMDelegateInParms(items, pmd.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                {
                    // Completion checks run in order: a cancelled run does nothing, an error is
                    // shown in a dialog on the dispatcher, and missing parameters or results stop
                    // silently before any connection is validated.
                    if (isCancelled)
                    {
                        return;
                    }
                    if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }
                    if (inparms == null || outparms == null)
                    {
                        return;
                    }

                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(
                        inparms.Dispatcher,
                        delegate
                        {
                            // Each selected item's repository URL is validated separately, so the
                            // validation runs once per item, including repeats for items that
                            // share a URL.
                            foreach (FileItem fileItem in items)
                            {
                                RepositoryConnectionUtils.ValidateRepositoryConnection(pmd.Dispatcher, fileItem.RepositoryURL);
                            }
                        });
                });
        }

        internal bool CanShowStartWorkArea(IList<FileItem> items)
        {
            if (items.Count != 1)
            {
                return false;
            }

            if (items[0] == null)
            {
                return false;
            }
            
            // Circle back if the item is in current sandbox
            if (ScmWinExplorerUtils.IsCurrentSandbox(items[0].Path) || ScmWinExplorerUtils.IsInCurrentSandbox(items[0].Path))
            {
                // The item is at or inside the current sandbox already, so starting a work area
                // there is not offered.
                return false;
            }

            // Do not operate on symlinks
            try
            {
                bool isSymlink = SymbolicLinkUtil.IsPathSymlink(items[0].Path);
                if (isSymlink)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // A failed symlink check is only traced; the method goes on as if the path were
                // not a symlink.
                RTCTrace.Exception(e);
            }
            
            try
            {
                FileInfo fileInfo = new FileInfo(items[0].Path);
                // The sandbox lookup starts from the containing directory, so for a selected
                // folder it is the parent that is searched; the result is also stored for
                // DoStartWorkArea.
                _sandboxPath = SandboxMenuProvider.GetSandboxFromPath(fileInfo.Directory);

                // not in a work area so
                if (string.IsNullOrEmpty(_sandboxPath))
                {
                    // We could have a lot of files selected, we really only want this menu to show once.
                    // Only return true if this is a folder
                    if ((fileInfo.Attributes & FileAttributes.Directory).Equals(FileAttributes.Directory))
                    {
                        return true;
                    }
                    return false;
                }
                // Inside an existing sandbox the entry shows for files and folders alike; outside
                // any sandbox a folder shows it but a file does not.
                return true;
            }
            catch (Exception e)
            {
                RTCTrace.Exception(e);
                // Any failure while reading the path, such as an invalid path string, hides the
                // entry after tracing.
                return false;
            }
        }

        internal void DoStartWorkArea(nint hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(null, ScmWinExplorerResources.SetWorkArea);
            OperationRunner<SCMDelegateInParms, object> wipOperation = new OperationRunner<SCMDelegateInParms, object>(pmd)
            {
                CanCancel = true,
                IsBlocking = true,
            };
            wipOperation.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
                {
                    // The background step does no work beyond closing the monitor and returns the
                    // in-parameters as its result; the real work happens in the completion
                    // callback.
                    try
                    {
                    }
                    finally
                    {
                        monitor.Done();
                    }

                    return inparms;
                },
                new SCMDelegateInParms(null, pmd.Dispatcher),
                delegate(SCMDelegateInParms inparms, object result, Boolean isCanceled, Exception exception)
                {
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(
                        inparms.Dispatcher,
                        delegate
                        {
                            // Uses the sandbox root recorded by the last CanShowStartWorkArea
                            // call, falling back to the selected path when none was found, as for
                            // a folder outside any sandbox.
                            string path = !string.IsNullOrEmpty(_sandboxPath) ? _sandboxPath : items[0].Path;
                            bool isSandbox = SandboxUtil.IsAnExistingSandbox(path);
                            // An existing sandbox is set as the current one with a refresh; any
                            // other path opens the wizard that creates a new work area there.
                            if (isSandbox)
                            {
                                FilesystemSandboxUtil.SetSandboxWithRefresh(path, ScmWinExplorerResources.SetWorkArea);
                            }
                            else
                            {
                                WinShellNewSandboxUtil.CreateNewWorkAreaWithWizard(path);
                            }
                        });
                });
        }
    }
}
