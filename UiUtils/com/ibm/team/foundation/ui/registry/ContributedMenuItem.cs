using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.registry
{
    /// <summary>
    /// A context menu item made by a MenuContribution: a WPF menu item that also carries its
    /// group and its relevance within the group (higher first).
    /// </summary>
    public class ContributedMenuItem : MenuItem
    {
        public MenuGroup MenuGroup { get; set; }

        public int Relevance { get; set; }
    }
}
