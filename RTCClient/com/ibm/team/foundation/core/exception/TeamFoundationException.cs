/*
 * An error-severity CoreException made from a message alone, without an inner exception.
 */
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.exception
{
    public class TeamFoundationException : CoreException
    {
        public TeamFoundationException(string message)
            : base(new Status(Severity.ERROR, message), null)
        {
        }
    }
}
