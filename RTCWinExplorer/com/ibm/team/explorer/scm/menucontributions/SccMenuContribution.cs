/*
 * Builds the source-control entries of the shell context menu for a selection of FileItem objects.
 * CreateMenuItems first rejects mixed, non-FileItem or null selections. It then copies the
 * selected elements into a list and wraps that list in one Memoizer, which it passes to every
 * provider. The client's mode of operation picks one of two fixed sequences of providers, and
 * Basic mode uses a shorter set with its own work-area, get-changes and compare-with-server
 * entries. Each provider's items are appended to the caller's result in the order the providers
 * are called.
 */
using com.ibm.team.explorer.scm.data;
using System.Collections.Generic;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.explorer.scm.menucontributions
{
    public class SccMenuContribution : MenuContribution
    {
        public override void CreateMenuItems(Selection s, ICollection<ContributedMenuItem> result)
        {
            // Mixed selections get no entries at all, so the type check below is reached only when
            // every element shares one type.
            if (!s.AreAllOfSameType())
            {
                return;
            }

            if (!s.AreAllOfType(typeof(FileItem)))
            {
                return;
            }

            // This is checked after the type tests; a null element collection leaves the result
            // untouched.
            if (s.SelectedElements == null)
            {
                return;
            }

            List<FileItem> items = new List<FileItem>();
            foreach (object o in s.SelectedElements)
            {
                try
                {
                    // The earlier AreAllOfType check is what makes every element here a FileItem.
                    FileItem item = o as FileItem;
                    items.Add(item);
                }
                catch (System.Exception e)
                {
                    RTCTrace.Exception(e);
                    return;
                }
            }

            // The same Memoizer instance is passed to every provider that is called below.
            Memoizer m = new Memoizer(items);

            // Basic mode chooses the reduced provider sequence. Any other mode gets the full
            // sequence, which also passes the raw item list to the check-in/undo provider.
            if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.Basic))
            {
                CreateBasicModeMenuItems(result, m);
            }
            else
            {
                CreateMenuItems(result, items, m);
            }
        }

        /// <summary>
        /// Appends the full-mode entries; the call order here is the order in which the groups are
        /// added to result.
        /// </summary>
        private static void CreateMenuItems(ICollection<ContributedMenuItem> result, List<FileItem> items, Memoizer m)
        {
            //Context Menu Providers
            AddMenuItems(result, new SandboxMenuProvider().GetContributions(m));
            AddMenuItems(result, new CheckinUndoMenuProvider().GetContributions(items, m));
            AddMenuItems(result, new AcceptMenuProvider().GetContributions(m));
            AddMenuItems(result, new ResolveConflictMenuContribution().GetContributions(m));
            AddMenuItems(result, new HistoryMenuProvider().GetContributions(m));
            AddMenuItems(result, new RepositoryScmOpsMenuProvider().GetContributions(m));
            AddMenuItems(result, new LockUnlockMenuProvider().GetContributions(m));
            AddMenuItems(result, new CompareMenuProvider().GetContributions(m));
            AddMenuItems(result, new IgnoreUningoreMenuProvider().GetContributions(m));
            AddMenuItems(result, new PendingChangesMenuContribution().GetContributions(m));
            AddMenuItems(result, new RefreshMenuProvider().GetContributions(m));
            AddMenuItems(result, new RelatedArtifactsMenuProvider().GetContributions(m));
        }

        private static void CreateBasicModeMenuItems(ICollection<ContributedMenuItem> result, Memoizer m)
        {
            //Other contributors
            AddMenuItems(result, new WorkAreaMenuContribution().GetContributions(m));
            AddMenuItems(result, new GetChangesMenuContribution().GetContributions(m));
            AddMenuItems(result, new ResolveConflictMenuContribution().GetContributions(m));
            AddMenuItems(result, new HistoryMenuProvider().GetContributions(m));
            AddMenuItems(result, new RepositoryScmOpsMenuProvider().GetContributionsForBasicMode(m));
            AddMenuItems(result, new LockUnlockMenuProvider().GetContributions(m));
            AddMenuItems(result, new CompareWithServerMenuContribution().GetContributions(m));
            AddMenuItems(result, new PendingChangesMenuContribution().GetContributions(m));
            AddMenuItems(result, new RefreshMenuProvider().GetContributions(m));
        }

        /// <summary>
        /// Returns without adding anything when either collection is null, so a provider that
        /// returns null contributes nothing. Each item is cast to ContributedMenuItem, and an item
        /// of any other type throws InvalidCastException.
        /// </summary>
        private static void AddMenuItems(ICollection<ContributedMenuItem> result, ICollection<ExplorerMenuItem> items)
        {
            if (result==null || items==null)
            {
                return;
            }

            foreach (ExplorerMenuItem item in items)
            {
                result.Add((ContributedMenuItem) item);
            }
        }

        /// <summary>
        /// Single-item counterpart of AddMenuItems, with the same null handling.
        /// </summary>
        private static void AddMenuItem(ICollection<ContributedMenuItem> result, ExplorerMenuItem item)
        {
            if (result == null || item == null)
            {
                return;
            }

            result.Add((ContributedMenuItem)item);
        }
    }

}
