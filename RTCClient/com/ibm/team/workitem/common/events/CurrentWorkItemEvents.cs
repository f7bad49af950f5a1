/*
 * Three named states; Stopped, at 0, is the default for unset values.
 */
namespace com.ibm.team.workitem.common.events
{
    public enum CurrentWorkItemState
    {
        Stopped = 0, Resolved = 1, Paused = 2
    }
}
