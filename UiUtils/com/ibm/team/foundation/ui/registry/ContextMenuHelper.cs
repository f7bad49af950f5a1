using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// Fills a WPF context menu from the registry: the items of each group, with a separator between groups.
    /// </summary>
    public static class ContextMenuHelper
    {
        public static void ContributeItemsToContextMenu(Selection selection, ContextMenu menu)
        {
            bool first = true;
            MenuGroup group = MenuGroup.NEW;
            foreach (ContributedMenuItem item in MenuContributionRegistry.INSTANCE.GetContextMenuItems(selection))
            {
                if (!first && item.MenuGroup != group)
                {
                    menu.Items.Add(CreateSeparator(item.MenuGroup));
                }
                first = false;
                group = item.MenuGroup;
                menu.Items.Add(item);
            }
        }

        /// <returns>a separator that opens the group</returns>
        public static Separator CreateSeparator(MenuGroup group)
        {
            Separator separator = new Separator();
            separator.Tag = group;
            return separator;
        }
    }
}
