namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// The only sub item of a node whose children are not computed yet: it makes the node
    /// expandable, and PendingChildrenComputer replaces it by the children when the node expands.
    /// </summary>
    public class UnresolvedChildrenPlaceholderItem : TreeItem
    {
        public UnresolvedChildrenPlaceholderItem(TreeItem parent)
            : base(UiUtilsCommonResources.Pending, null, parent, null)
        {
        }
    }
}
