using com.ibm.team.repository;

namespace com.ibm.team.filesystem.client
{
    /// <summary>A file or folder asked for is not in the sandbox or the repository workspace.</summary>
    public class ResourceNotFoundException : TeamRepositoryException
    {
        public ResourceNotFoundException(string message)
            : base(message)
        {
        }
    }

    /// <summary>The content of a file could not be fetched from the repository.</summary>
    public class ContentDownloadFailedException : TeamRepositoryException
    {
        public ContentDownloadFailedException(string message)
            : base(message)
        {
        }
    }
}
