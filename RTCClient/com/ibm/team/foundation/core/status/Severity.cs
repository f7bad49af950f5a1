/*
 * How serious a Status is; TeamRepositoryException always uses ERROR.
 */
namespace com.ibm.team.foundation.core.status
{
    public enum Severity
    {
        OK,
        INFO,
        WARNING,
        ERROR,
        CANCEL
    }
}
