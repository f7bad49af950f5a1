namespace com.ibm.team.foundation.ui
{
    /// <summary>The handle of a tree item that stands for no object (a grouping node); each one is distinct.</summary>
    public sealed class DummyHandle
    {
    }
}
