using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Process advice that the server reported for an operation it refused or ran with problems.
    /// </summary>
    public abstract class OperationData
    {
        protected OperationData(string requestURI)
        {
            RequestURI = requestURI;
        }

        /// <summary>The URI of the request that caused the report.</summary>
        public string RequestURI { get; private set; }
    }
}
