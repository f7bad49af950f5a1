/*
 * Four groupings plus OPEN, which shares GROUP_OPEN's value 0.
 */
namespace com.ibm.team.workitem.common.expression.variables
{
    public enum Group
    {
        GROUP_OPEN,

        GROUP_OPEN_OR_IN_PROGRESS,

        GROUP_CLOSED,

        GROUP_IN_PROGRESS,

        OPEN = GROUP_OPEN
    }
}
