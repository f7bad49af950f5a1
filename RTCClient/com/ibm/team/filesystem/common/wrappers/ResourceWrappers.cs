using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>A file or folder of a sandbox as the views select it.</summary>
    public class ResourceWrapper : Wrapper
    {
        private readonly string repositoryUrl;

        public ResourceWrapper(string repositoryUrl, string sandbox, string path)
        {
            AssertNotNullOrEmpty("Path cannot be null or empty", path);
            this.repositoryUrl = repositoryUrl;
            Sandbox = sandbox;
            Path = path;
        }

        public override string RepositoryURL
        {
            get { return repositoryUrl; }
        }

        public string Sandbox { get; private set; }

        /// <summary>The full local path.</summary>
        public string Path { get; private set; }
    }

    /// <summary>
    /// A file of a sandbox with the repository version it stands for (workspace, component, item and
    /// state), so that both its local copy and its remote content can be opened.
    /// </summary>
    public class FileItemWrapper : ResourceWrapper
    {
        public FileItemWrapper(string repositoryUrl, string sandbox, string path, string workspaceItemId, string componentItemId, string itemId, string stateId)
            : base(repositoryUrl, sandbox, path)
        {
            WorkspaceItemId = workspaceItemId;
            ComponentItemId = componentItemId;
            ItemId = itemId;
            StateId = stateId;
        }

        public string WorkspaceItemId { get; private set; }

        public string ComponentItemId { get; private set; }

        public string ItemId { get; private set; }

        public string StateId { get; private set; }
    }

    /// <summary>A symbolic link of a sandbox; opened locally it is the file it points to, which has no repository version of its own.</summary>
    public class SymbolicLinkItemWrapper : ResourceWrapper
    {
        public SymbolicLinkItemWrapper(string repositoryUrl, string sandbox, string path)
            : base(repositoryUrl, sandbox, path)
        {
        }

        public FileItemWrapper ConvertToFileItemWrapper()
        {
            return new FileItemWrapper(RepositoryURL, Sandbox, Path, null, null, null, null);
        }
    }
}
