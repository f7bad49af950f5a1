/*
 * Describes a team area as a Wrapper by its name, item id and parent project id, and reports the
 * repository URL given to the constructor. None of the arguments are checked.
 */
using System;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.process.common;

namespace com.ibm.team.process.common.wrapper
{
    public class TeamAreaWrapper : Wrapper
    {
        public String Name { get; private set; }
        public String ItemId { get; private set; }
        public String ParentProjectId { get; private set; }

        private readonly String repoURL;

        public override String RepositoryURL { get { return this.repoURL; } }

        public TeamAreaWrapper(String repoURL, String name, String itemId, String projectId)
        {
            this.repoURL = repoURL;
            this.Name = name;
            this.ItemId = itemId;
            this.ParentProjectId = projectId;
        }
    }

}
