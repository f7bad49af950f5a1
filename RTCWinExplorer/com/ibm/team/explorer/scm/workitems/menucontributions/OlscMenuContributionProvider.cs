/*
 * Builds one parent menu entry whose children are three submenu items, each wired to its own
 * enable check and action handler. GetContributions stores the memoizer it receives, builds the
 * children into a field, attaches them to the parent and returns a one-element list. The parent's
 * enable check reads that field when the menu is shown, so GetContributions must run before the
 * parent is queried; until then the check reports disabled.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    internal class OlscMenuContributionProvider
    {
        /// <summary>
        /// Static, so every instance shares it; it is passed only to the parent entry, while the
        /// children take their own grouping value.
        /// </summary>
        private static int grouping = 59;

        private com.ibm.team.explorer.scm.data.Memoizer M;

        private List<ExplorerMenuItem> SubmenuItems;

        public ICollection<ExplorerMenuItem> GetContributions(com.ibm.team.explorer.scm.data.Memoizer m)
        {
            // Stored on each call, so a second call on the same instance replaces the earlier
            // memoizer.
            M = m;

            List<ExplorerMenuItem> items = new List<ExplorerMenuItem>();

            ExplorerMenuItem rma = new ExplorerMenuItem(ScmWinExplorerWorkItemResources.RELATED_ARTIFACTS, MenuItemType.MenuList,
                new ExplorerMenuItem.ShouldEnableHandler(CanShowRelatedArtifacts),
                new ExplorerMenuItem.DoActionHandler(DoShowRelatedArtifacts),
                string.Empty, grouping, string.Empty);

            // Kept in a field as well as attached to the parent, because CanShowRelatedArtifacts
            // iterates this same list later to decide whether the parent is enabled.
            SubmenuItems = GetSubMenuItems();

            rma.ChildMenuItems = SubmenuItems;
            items.Add(rma);

            return items;
        }

        private List<ExplorerMenuItem> GetSubMenuItems()
        {
            // All three children get this same grouping value.
            int submenuGroupingId = 1;

            return new List<ExplorerMenuItem>()
            {
                new ExplorerMenuItem(ScmWinExplorerWorkItemResources.OPEN_CR,
                    MenuItemType.Submenu,
                    new ExplorerMenuItem.ShouldEnableHandler(CanShowOpenCR),
                    new ExplorerMenuItem.DoActionHandler(DoShowOpenCR),
                    ScmWinExplorerWorkItemResources.OPEN_CR_HELP,
                    submenuGroupingId,
                    string.Empty),

                new ExplorerMenuItem(ScmWinExplorerWorkItemResources.ASSOCIATE_CR,
                    MenuItemType.Submenu,
                    new ExplorerMenuItem.ShouldEnableHandler(CanShowAssociateCR),
                    new ExplorerMenuItem.DoActionHandler(DoShowAssociateCR),
                    ScmWinExplorerWorkItemResources.ASSOCIATE_CR_HELP,
                    submenuGroupingId,
                    string.Empty),

                new ExplorerMenuItem(ScmWinExplorerWorkItemResources.REMOVE_CR,
                    MenuItemType.Submenu,
                    new ExplorerMenuItem.ShouldEnableHandler(CanShowRemoveCR),
                    new ExplorerMenuItem.DoActionHandler(DoShowRemoveCR),
                    ScmWinExplorerWorkItemResources.REMOVE_CR_HELP,
                    submenuGroupingId,
                    string.Empty),
            };
        }
        /// <summary>
        /// Enables the parent when any child's own enable check returns true for the same items,
        /// stopping at the first true; a null field (GetContributions not yet called) or an empty
        /// child list yields false.
        /// </summary>
        private bool CanShowRelatedArtifacts(IList<FileItem> items)
        {
            if (SubmenuItems == null)
                return false;

            foreach (ExplorerMenuItem e in SubmenuItems)
            {
                if (e.ShouldEnable.Invoke(items))
                    return true;
            }

            return false;
        }

        private bool CanShowOpenCR(IList<FileItem> items)
        {
            return false;
        }

        private bool CanShowAssociateCR(IList<FileItem> items)
        {
            return false;
        }

        private bool CanShowRemoveCR(IList<FileItem> items)
        {
            return false;
        }

        private void DoShowRelatedArtifacts(IntPtr hwnd, IList<FileItem> items)
        { 
           
        }

        private void DoShowOpenCR(IntPtr hwnd, IList<FileItem> items)
        { 
           
        }

        private void DoShowAssociateCR(IntPtr hwnd, IList<FileItem> items)
        { 
            
        }

        private void DoShowRemoveCR(IntPtr hwnd, IList<FileItem> items)
        { 
            
        }        
    }
}
