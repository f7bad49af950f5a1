using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// The map from element types to the menu contributions registered for them, which the
    /// host asks when it shows the context menu of a selection.
    /// </summary>
    public sealed class MenuContributionRegistry
    {
        public static readonly MenuContributionRegistry INSTANCE = new MenuContributionRegistry();

        private readonly object registryLock = new object();
        private readonly Dictionary<Type, List<MenuContribution>> contributions = new Dictionary<Type, List<MenuContribution>>();

        private MenuContributionRegistry()
        {
        }

        public void AddContextMenuContribution(Type selectedType, MenuContribution contribution)
        {
            if (selectedType == null || contribution == null)
            {
                throw new ArgumentNullException(selectedType == null ? "selectedType" : "contribution");
            }
            lock (registryLock)
            {
                List<MenuContribution> list;
                if (!contributions.TryGetValue(selectedType, out list))
                {
                    list = new List<MenuContribution>();
                    contributions[selectedType] = list;
                }
                list.Add(contribution);
            }
            RTCTrace.Msg(TraceLevel.Verbose, "MenuContributionRegistry: " + contribution.GetType().Name + " added for " + selectedType.Name);
        }

        public void RemoveAllContextMenuContributions(Type selectedType)
        {
            lock (registryLock)
            {
                contributions.Remove(selectedType);
            }
        }

        /// <returns>the contributions registered for the type and for its base types, in registration order</returns>
        public IList<MenuContribution> GetContextMenuContributions(Type selectedType)
        {
            List<MenuContribution> result = new List<MenuContribution>();
            lock (registryLock)
            {
                for (Type type = selectedType; type != null; type = type.BaseType)
                {
                    List<MenuContribution> list;
                    if (contributions.TryGetValue(type, out list))
                    {
                        result.AddRange(list);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Asks every contribution registered for the type of the selected elements for its items.
        /// A selection of mixed types gets no items; a failing contribution is traced and skipped.
        /// </summary>
        /// <returns>the items ordered by group, then by relevance (higher first)</returns>
        public List<ContributedMenuItem> GetContextMenuItems(Selection selection)
        {
            List<ContributedMenuItem> items = new List<ContributedMenuItem>();
            if (selection == null || !selection.AreAllOfSameType())
            {
                return items;
            }
            foreach (MenuContribution contribution in GetContextMenuContributions(selection.ElementType))
            {
                try
                {
                    contribution.CreateMenuItems(selection, items);
                }
                catch (Exception e)
                {
                    RTCTrace.Exception(e);
                }
            }
            List<ContributedMenuItem> ordered = new List<ContributedMenuItem>(items);
            ordered.Sort((a, b) =>
            {
                int byGroup = a.MenuGroup.CompareTo(b.MenuGroup);
                return byGroup != 0 ? byGroup : b.Relevance.CompareTo(a.Relevance);
            });
            return ordered;
        }
    }
}
