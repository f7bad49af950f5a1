using System;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.json;

namespace com.ibm.team.repository
{
    /// <summary>
    /// A failure reported by the repository, or met while talking to it. The files name it
    /// under several namespaces; it is this one type (see GlobalUsings.cs).
    /// Serializable: Mono lets only serializable exceptions out of a REST proxy (RealProxy).
    /// </summary>
    [Serializable]
    public class TeamRepositoryException : CoreException
    {
        public TeamRepositoryException(string message)
            : this(message, (Exception) null)
        {
        }

        public TeamRepositoryException(string message, Exception innerException)
            : base(new Status(Severity.ERROR, message), innerException)
        {
        }

        public TeamRepositoryException(string message, string requestURI, int? statusCode, string remoteStackTrace,
            string remoteExceptionType, Exception innerException)
            : this(message, innerException)
        {
            RequestURI = requestURI;
            StatusCode = statusCode;
            RemoteStackTrace = remoteStackTrace;
            RemoteExceptionType = remoteExceptionType;
        }

        public string RequestURI { get; private set; }

        public int? StatusCode { get; set; }

        public string RemoteStackTrace { get; private set; }

        /// <summary>The class name of the exception on the server.</summary>
        public string RemoteExceptionType { get; private set; }

        /// <summary>The client stack trace of the call that failed.</summary>
        public string OriginalStackTrace { get; set; }

        public OperationData[] ProcessAdvise { get; set; }

        public ClientServerVersionMismatchData VersionMismatchData { get; set; }

        public JSONObject ErrorData { get; set; }

        public JSONObject ErrorStatusData { get; set; }

        public override ExceptionDetail[] Details
        {
            get
            {
                if (string.IsNullOrEmpty(RemoteStackTrace))
                {
                    return null;
                }
                return new ExceptionDetail[] { new ExceptionDetail(RemoteExceptionType ?? RequestURI, RemoteStackTrace) };
            }
        }
    }
}
