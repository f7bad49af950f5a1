using System.Collections.Generic;

namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// Contributes items to the context menu of a selection; registered for an element type in
    /// the MenuContributionRegistry. Subclasses override CreateMenuItems; the base offers no items.
    /// </summary>
    public abstract class MenuContribution
    {
        /// <summary>Adds the items this contribution offers for the selection to result.</summary>
        public virtual void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            return;
        }
    }
}
