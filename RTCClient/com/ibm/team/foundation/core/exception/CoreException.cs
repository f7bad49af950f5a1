using System;
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.exception
{
    /// <summary>
    /// Base of the client's exceptions: carries a Status and optional details.
    /// </summary>
    [Serializable]
    public class CoreException : Exception
    {
        public CoreException(Status status, Exception innerException)
            : base(status.Message, innerException)
        {
            Status = status;
        }

        public Status Status { get; private set; }

        public virtual ExceptionDetail[] Details
        {
            get { return null; }
        }
    }
}
