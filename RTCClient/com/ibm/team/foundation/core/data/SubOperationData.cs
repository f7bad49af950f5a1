/*
 * One report info of an operation: plain settable fields for its id, severity, message, problem,
 * data and reason, tied to the request URI given at construction.
 */
using com.ibm.team.foundation.core.status;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// One report info (advice) of an operation.
    /// </summary>
    public class SubOperationData : OperationData
    {
        public SubOperationData(string requestURI)
            : base(requestURI)
        {
        }

        public string ID { get; set; }

        public Severity Severity { get; set; }

        public string Message { get; set; }

        public string Problem { get; set; }

        public string Data { get; set; }

        public string Reason { get; set; }
    }
}
