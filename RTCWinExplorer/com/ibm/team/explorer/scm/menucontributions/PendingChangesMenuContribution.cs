/*
 * Supplies two context-menu entries for the Windows Explorer pending-changes view: one opens a
 * pending status report and one opens pending changes. GetContributions stores the memoizer in a
 * field and returns the items, each pairing a visibility predicate with an action. The predicates
 * read that field, so GetContributions has to run before any predicate is called. Both actions
 * look only at the first selected item. Each decides whether it was invoked from a top-level shell
 * window by comparing the window's parent with the desktop window.
 */
using System.Collections.Generic;
using System.IO;
using com.ibm.team.explorer.extensions.common;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.explorer.utils.interop;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.explorer.scm.menucontributions
{
    /// <summary>
    /// SCM Pending Changes Explorer menu contribution
    /// For new commands in the SCM version of Pending Changes view
    /// </summary>
    internal sealed class PendingChangesMenuContribution
    {
        /// <summary>
        /// Memoizer passed to GetContributions; it is null until that call, and both visibility
        /// predicates dereference it.
        /// </summary>
        private Memoizer M;

        /// <summary>
        /// Contribute menus and actions for all of the other (filesystem) services
        /// </summary>
        /// <returns></returns>
        internal ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            M = m;
            // Create menu items
            ICollection<ExplorerMenuItem> menuItems = new List<ExplorerMenuItem>
            {
                // show pending status
                new ExplorerMenuItem(
                    PendingChangesConstants.PendingChangesStatus,
                    MenuItemType.Menuitem,
                    CanShowPendingStatusMenu,
                    DoShowPendingStatus,
                    ScmWinExplorerResources.STATUS_HELP,
                    75,
                    ExplorerImageCollection.GetImagePath("status-menu.ico")),

                // show pending changes
                new ExplorerMenuItem(
                    PendingChangesConstants.ShowPendingChanges,
                    MenuItemType.Menuitem, 
                    CanShowPendingChangesMenu, 
                    DoShowPendingChanges, 
                    ScmWinExplorerResources.STATUS_HELP,
                    75,
                    ExplorerImageCollection.GetImagePath("change_obj.ico"))
            };
            return menuItems;
        }

        private bool CanShowPendingStatusMenu(IList<FileItem> items)
        {
            if (M.PreRequisiteChecksFailed())
            {
                return false;
            }
            // An empty or multi-item selection falls through to false; with exactly one item, the
            // memoizer reporting all shared or all ignored is enough to show the entry.
            if (items.Count == 1)
            {
                // sandbox
                if (M.AllAreShared() || M.AllResourcesIgnored())
                {
                    return true;
                }
            }
            return false;
        }

        private static void DoShowPendingStatus(nint hwnd, IList<FileItem> items)
        {
            // GetAncestor with flag 1 asks for the parent window; when that parent is the desktop,
            // the click came from a top-level shell window, and that flag is handed to the status
            // provider.
            bool inWindowsShell = WinUser.GetAncestor(hwnd, 1u) == WinUser.GetDesktopWindow();
            PendingChangesStatusProvider.GetPendingChangesStatus(null, items[0].Path, inWindowsShell);
        }

        private bool CanShowPendingChangesMenu(IList<FileItem> items)
        {
            if (M.PreRequisiteChecksFailed())
            {
                return false;
            }

            // Guards the items[0] accesses below: an empty selection or a null first entry hides
            // the entry instead of throwing.
            if (items.Count < 1 || null == items[0])
            {
                return false;
            }
            
            // Circle back if the item is in current sandbox
            if (ScmWinExplorerUtils.IsCurrentSandbox(items[0].Path) || ScmWinExplorerUtils.IsInCurrentSandbox(items[0].Path))
            {
                return true;
            }
            return false;
        }

        private static void DoShowPendingChanges(nint hwnd, IList<FileItem> items)
        {
            bool inWindowsShell = WinUser.GetAncestor(hwnd, 1u) == WinUser.GetDesktopWindow();

            if (inWindowsShell)
            {
                string pendingPath = items[0].Path;
                // The pending-changes view is opened on a folder, so a selected file is replaced
                // by its directory; for example a selected path ending in \src\a.cs becomes the
                // \src folder.
                if (ResilientPath.IsFile(pendingPath))
                {
                    pendingPath = ResilientPath.GetDirectoryName(pendingPath);
                }
                ShellBrowserUtils.OpenWithPendingChanges(pendingPath);
            }
            else
            {                   
                ShellBrowserUtils.ShowPendingChanges(hwnd);
            }
        }
    }
}
