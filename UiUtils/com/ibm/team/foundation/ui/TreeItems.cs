namespace com.ibm.team.foundation.ui
{
    /// <summary>The root items of a tree; worker threads may change them while the tree shows them.</summary>
    public class TreeItems : WorkerThreadObservableCollection<TreeItem>
    {
    }
}
