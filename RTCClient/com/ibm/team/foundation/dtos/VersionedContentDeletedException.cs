namespace com.ibm.team.foundation.dtos
{
    /// <summary>
    /// The server answered 410: the version of the content that was asked for has been deleted.
    /// </summary>
    [System.Serializable]
    public class VersionedContentDeletedException : TeamRepositoryException
    {
        public VersionedContentDeletedException(TeamRepositoryException cause)
            : base(cause.Message, cause.RequestURI, cause.StatusCode, cause.RemoteStackTrace, cause.RemoteExceptionType, cause)
        {
        }
    }
}
