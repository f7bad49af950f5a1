/*
 * Four selection wrappers for workspaces or streams, components, change sets and baselines. Each
 * one keeps its repository URL in a private readonly field and returns it from its RepositoryURL
 * override. Every constructor passes the repository URL to AssertNotNullOrEmpty before storing
 * anything. The other values are set once in the constructor and never change, because their
 * setters are private.
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.scm.common.wrappers
{
    /// <summary>A repository workspace or stream as the views select it (menu contributions are registered on it).</summary>
    public class WorkspaceWrapper : Wrapper
    {
        private readonly string repositoryUrl;

        public WorkspaceWrapper(string repositoryUrl, string itemId, string name, string ownerItemId, string description, bool isStream)
        {
            // The URL and the item id are both checked before any field or property is assigned.
            AssertNotNullOrEmpty("Repository URL cannot be null or empty", repositoryUrl);
            AssertNotNullOrEmpty("Workspace item id cannot be null or empty", itemId);
            this.repositoryUrl = repositoryUrl;
            ItemId = itemId;
            Name = name;
            IsStream = isStream;
        }

        public override string RepositoryURL
        {
            get { return repositoryUrl; }
        }

        public string ItemId { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// True for a stream, false for a repository workspace.
        /// </summary>
        public bool IsStream { get; private set; }
    }

    /// <summary>A component of a repository workspace as the views select it.</summary>
    public class ComponentWrapper : Wrapper
    {
        private readonly string repositoryUrl;

        /// <summary>
        /// Only the repository URL is checked, so workspaceItemId, itemId and name may be null or
        /// empty.
        /// </summary>
        public ComponentWrapper(string repositoryUrl, string workspaceItemId, string itemId, string name)
        {
            AssertNotNullOrEmpty("Repository URL cannot be null or empty", repositoryUrl);
            this.repositoryUrl = repositoryUrl;
            WorkspaceItemId = workspaceItemId;
            ItemId = itemId;
            Name = name;
        }

        public override string RepositoryURL
        {
            get { return repositoryUrl; }
        }

        public string WorkspaceItemId { get; private set; }

        public string ItemId { get; private set; }

        public string Name { get; private set; }
    }

    /// <summary>A change set of a component as the views select it.</summary>
    public class ChangeSetWrapper : Wrapper
    {
        private readonly string repositoryUrl;

        /// <summary>
        /// Holds no name: a change set is identified by its component's item id and its own item
        /// id.
        /// </summary>
        public ChangeSetWrapper(string repositoryUrl, string componentItemId, string itemId)
        {
            AssertNotNullOrEmpty("Repository URL cannot be null or empty", repositoryUrl);
            this.repositoryUrl = repositoryUrl;
            ComponentItemId = componentItemId;
            ItemId = itemId;
        }

        public override string RepositoryURL
        {
            get { return repositoryUrl; }
        }

        public string ComponentItemId { get; private set; }

        public string ItemId { get; private set; }
    }

    /// <summary>A baseline of a component as the views select it.</summary>
    public class BaselineWrapper : Wrapper
    {
        private readonly string repositoryUrl;

        /// <summary>
        /// As with ComponentWrapper, componentItemId, itemId and name go unchecked.
        /// </summary>
        public BaselineWrapper(string repositoryUrl, string componentItemId, string itemId, string name)
        {
            AssertNotNullOrEmpty("Repository URL cannot be null or empty", repositoryUrl);
            this.repositoryUrl = repositoryUrl;
            ComponentItemId = componentItemId;
            ItemId = itemId;
            Name = name;
        }

        public override string RepositoryURL
        {
            get { return repositoryUrl; }
        }

        public string ComponentItemId { get; private set; }

        public string ItemId { get; private set; }

        public string Name { get; private set; }
    }
}
