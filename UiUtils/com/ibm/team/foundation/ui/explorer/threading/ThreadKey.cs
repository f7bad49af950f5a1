namespace com.ibm.team.foundation.ui.explorer.threading
{
    /// <summary>
    /// Names the UI thread an operation runs on: operations of one key run one after the other.
    /// </summary>
    public enum ThreadKey
    {
        CREATE_WORK_AREA,
        TableModification
    }
}
