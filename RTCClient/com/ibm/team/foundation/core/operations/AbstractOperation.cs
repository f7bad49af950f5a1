using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.core.operations
{
    /// <summary>
    /// A unit of work that a command runs in the background with a progress monitor.
    /// </summary>
    public abstract class AbstractOperation
    {
        /// <summary>Does the work, reporting to the monitor.</summary>
        /// <returns>whether the work was done (false: there was nothing to do, or it was refused)</returns>
        public abstract bool Run(IProgressMonitor monitor);
    }
}
