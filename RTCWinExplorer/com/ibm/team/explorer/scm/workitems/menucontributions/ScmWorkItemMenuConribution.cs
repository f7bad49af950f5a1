/*
 * Adds context menu entries for a selection made up only of FileItem objects. CreateMenuItems
 * contributes nothing when the selection holds any other type or has no element list; otherwise it
 * copies the elements into a list, wraps it in one Memoizer and passes that instance to four
 * providers in turn. Each provider's items are appended to result in that order.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.explorer.scm.workitems.resources;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
    class ScmWorkItemMenuConribution : MenuContribution
    {
        //Adding context menu items for SCM OLSC
        public override void CreateMenuItems(Selection s, ICollection<ContributedMenuItem> result)
        {
            if (!s.AreAllOfType(typeof(FileItem)))
            {
                return;
            }
            if (s.SelectedElements == null)
                return;


            var selections = new List<FileItem>();
            foreach (object o in s.SelectedElements)
            {
                try
                {
                    // The as cast gives null instead of throwing when the element is not a
                    // FileItem.
                    FileItem current = o as FileItem;

                    selections.Add(current);
                }
                catch (Exception)
                {
                    // Returning here exits before any provider runs, so nothing at all is
                    // contributed.
                    return;
                }
            }

            // One Memoizer is shared by all four providers, so they all work from the same
            // selection list.
            var memoizer = new Memoizer(selections);

            AddMenuItems(result,
                new WorkItemsMenuContributionProvider().GetContributions(memoizer));

            AddMenuItems(result,
                new CheckInDeliverMenuProvider().GetContributions(memoizer)); 

            AddMenuItems(result,
                new DeliverMenuProvider().GetContributions(memoizer));

            AddMenuItems(result,
                new OlscMenuContributionProvider().GetContributions(memoizer));
        }


        /// <summary>
        /// Same null guard as AddMenuItems, for a single item.
        /// </summary>
        static void AddMenuItem(ICollection<ContributedMenuItem> result, ExplorerMenuItem item)
        {
            if (result == null || item == null)
                return;

                result.Add(item);
         }

        /// <summary>
        /// A null target or null item collection is ignored; otherwise each item is appended in the
        /// provider's order, with no filtering of nulls or duplicates.
        /// </summary>
        static void AddMenuItems(ICollection<ContributedMenuItem> result, ICollection<ExplorerMenuItem> items)
        {
            if (result == null || items == null)
                return;

            foreach (ExplorerMenuItem item in items)
            {
                result.Add(item);
            }
        }
    }
}
