/*
 * Identifies one work item in one repository as an immutable value. It holds a repository URL plus
 * a numeric ID, a string item ID, or both. The constructor validates and stores these values, and
 * the getters only return them.
 */
namespace com.ibm.team.workitem.common.wrapper
{
    using System;

    using com.ibm.team.foundation.core.wrappers;

    public class WorkItemWrapper : Wrapper
    {
        private readonly string repositoryURL;

        private readonly int? workItemID;

        private readonly string workItemItemID;

        public WorkItemWrapper(string repositoryURL, string workItemItemID, int? workItemID)
        {
            Wrapper.AssertNotNullOrEmpty("repositoryURL", repositoryURL);
            // At least one identifier is required. For example, (url, null, 42) and (url, "abc",
            // null) pass, while (url, "", null) throws. An empty item ID counts as absent, just
            // like null.
            if (string.IsNullOrEmpty(workItemItemID) && !workItemID.HasValue)
            {
                throw new ArgumentNullException("Either the work item id or the work item item id must be specified.");
            }

            this.repositoryURL = repositoryURL;
            this.workItemItemID = workItemItemID;
            this.workItemID = workItemID;
        }

        public override string RepositoryURL
        {
            get
            {
                return this.repositoryURL;
            }
        }

        public int? WorkItemID
        {
            get
            {
                return this.workItemID;
            }
        }

        public string WorkItemItemID
        {
            get
            {
                return this.workItemItemID;
            }
        }
    }
}
