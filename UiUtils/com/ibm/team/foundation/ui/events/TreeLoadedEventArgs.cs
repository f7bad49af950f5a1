using System;

namespace com.ibm.team.foundation.ui.events
{
    /// <summary>Tells that the root items of a tree are filled.</summary>
    public class TreeLoadedEventArgs : EventArgs
    {
        public TreeLoadedEventArgs(TreeItems items)
        {
            Items = items;
        }

        public TreeItems Items { get; private set; }
    }
}
