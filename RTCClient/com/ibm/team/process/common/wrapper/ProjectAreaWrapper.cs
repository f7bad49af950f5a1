/*
 * Ties a project area working copy to its item id and repository URL as a Wrapper. The constructor
 * rejects a null or empty URL or item id through the base class assertion before storing anything.
 * The working copy itself is not checked and may be null.
 */
using System;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.common;

namespace com.ibm.team.process.common.wrapper
{
    public class ProjectAreaWrapper : Wrapper
    {
        public string ItemId { get; private set; }

        private readonly String repositoryURL;

        public override String RepositoryURL { get { return this.repositoryURL; } }

        public ProjectAreaWorkingCopy PaCopy { get; private set; }

        public ProjectAreaWrapper(String repoURL, String itemId, ProjectAreaWorkingCopy paCopy)
        {
            AssertNotNullOrEmpty("Repository URL should not be null or empty", repoURL);
            AssertNotNullOrEmpty("ItemId should be null or empty", itemId);
            this.repositoryURL = repoURL;
            this.ItemId = itemId;
            this.PaCopy = paCopy;
        }

    }
}
