/*
 * Supplies two context-menu entries: one adds the selected items to the ignore list and one
 * removes them from it. GetContributions stores the Memoizer it is given, and the instance
 * visibility checks then query the current selection through it. The static Do handlers never read
 * it. Each handler runs a blocking, cancellable operation behind a progress dialog. That operation
 * calls ScmWinExplorerUtils.PreOp to gather sandbox and share data, then passes the result to
 * IgnoreUnignoreUtility on the dialog's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.util;
using ProgressMonitorUtil = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil;

namespace com.ibm.team.explorer.scm.menucontributions
{
    internal sealed class IgnoreUningoreMenuProvider
    {
        /// <summary>
        /// Only GetContributions sets this field. Both CanShow methods dereference it, so calling
        /// either one before GetContributions throws a NullReferenceException. Each new call
        /// replaces it, so the checks answer for the most recent Memoizer.
        /// </summary>
        private Memoizer _m;

        /// <summary>
        /// Builds a new list on every call. Each entry pairs a label with its visibility predicate,
        /// action, help text and icon path. The CanShow methods become delegates bound to this
        /// instance, while the Do methods are static.
        /// </summary>
        public System.Collections.Generic.ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            _m = m; // make available to handlers

            // return applicable context menu items
            List<ExplorerMenuItem> contributions = new List <ExplorerMenuItem>
                    {
                        new ExplorerMenuItem(ScmWinExplorerResources.ADDTOIGNORELIST, MenuItemType.Menuitem, CanShowAddtoIgnore,
                                             DoAddtoIgnore, ScmWinExplorerResources.ADDTOIGNORELIST_HELP,
                                             61,
                                             com.ibm.team.foundation.ui.explorer.utils.ExplorerImageCollection.GetImagePath("add-ignorelist-menu.ico")),
                        
                        new ExplorerMenuItem(ScmWinExplorerResources.REMOVEFROMIGNORELIST, MenuItemType.Menuitem, CanShowRemovefromIgnore,
                                             DoRemovefromIgnore, ScmWinExplorerResources.REMOVEFROMIGNORELIST_HELP,
                                             61,
                                             com.ibm.team.foundation.ui.explorer.utils.ExplorerImageCollection.GetImagePath("remove-ignorelist-menu.ico")),
                    };
           return contributions;
        }

        /// <summary>
        /// The result comes entirely from _m. Because the conditions use &amp;&amp;,
        /// AllResourcesUnIgnored is queried only when AllAreShared is true, and the .jazzignore and
        /// top-level checks run only after both of those pass.
        /// </summary>
        internal bool CanShowAddtoIgnore(System.Collections.Generic.IList<FileItem> items)
        {
            // need to disable in three cases: bad items selected, the .jazzignore file selected, none of the items selected are shared
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // all files selected are both shared AND not ignored
            if (_m.AllAreShared() && _m.AllResourcesUnIgnored())
            {
                // A selection that is shared and unignored but holds a top-level file, or the
                // .jazzignore file, still falls through to false.
                if (!_m.ContainsJazzIgnore() && !_m.HasTopLevelFile())
                {
                    // don't attempt to ignore the .jazzignore file
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The operation body runs first and its SCMDelegateOutParms goes to the completion lambda.
        /// The completion lambda only schedules the actual ignore on the dialog's dispatcher.
        /// </summary>
        internal static void DoAddtoIgnore(IntPtr hwnd, IList<FileItem> items)
        {
            // add the selected files to the ignore list
            var progress = new ProgressMonitorDialog(null, ScmWinExplorerResources.ADDTOIGNORELIST);
            var runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progress) { IsBlocking = true, CanCancel = true };
            runner.Run((SCMDelegateInParms inparms, IProgressMonitor monitor) =>
            {
                try
                {
                    // Reassigning monitor makes the finally call Done on the monitor that
                    // BeginWork returned, so that monitor is closed even when PreOp throws. If
                    // BeginWork itself throws, Done is called on the original monitor.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            },
            new SCMDelegateInParms(items, progress.Dispatcher),
            (SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e) =>
            {
                // The checks run in a fixed order. A cancel ends silently even if an exception was
                // also passed in. An exception is shown in an error dialog. The ignore call is
                // reached only when both parameter objects are non-null.
                if (isCancelled) return;
                if (e != null)
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                    return;
                }
                if (null == inparms || null == outparms) return;

                // The work is queued without blocking. It uses the sandbox and share directory
                // that PreOp found, together with the paths carried in from the selected items.
                ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                    delegate
                    {
                        IgnoreUnignoreUtility.Ignore(outparms.Sandbox, outparms.Sharedir, inparms.Paths);
                    });
            });
        }

        /// <summary>
        /// Unlike the Add check, this one uses HasTopLevelItem and requires every resource to be
        /// ignored already. For example, a selection of one ignored file passes, but adding a
        /// sibling for which AllResourcesIgnored is false makes the whole check return false.
        /// </summary>
        internal bool CanShowRemovefromIgnore(System.Collections.Generic.IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }

            // don't ignore the top level--in workspace case we can't handle the changes to config space requried
            // don't ignore the .jazzignore file
            if (!_m.HasTopLevelItem() && _m.AllResourcesIgnored() && !_m.ContainsJazzIgnore())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This follows the same run, cancel, error and null-check sequence as DoAddtoIgnore, with
        /// its own dialog title. It ends in IgnoreUnignoreUtility.Unignore instead of Ignore.
        /// </summary>
        internal static void DoRemovefromIgnore(IntPtr hwnd, IList<FileItem> items)
        {
            // remove the selected files from the ignore list
            var progress = new ProgressMonitorDialog(null, ScmWinExplorerResources.REMOVEFROMIGNORELIST);
            var runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progress) { IsBlocking = true, CanCancel = true };
            runner.Run((SCMDelegateInParms inparms, IProgressMonitor monitor) =>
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
            new SCMDelegateInParms(items, progress.Dispatcher),
            (SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e) =>
            {
                if (isCancelled) return;
                if (e != null)
                {
                    ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                    return;
                }
                if (null == inparms || null == outparms) return;

                ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
                    delegate
                    {
                        IgnoreUnignoreUtility.Unignore(outparms.Sandbox, outparms.Sharedir, inparms.Paths);
                    });
            });
        }
    }
}
