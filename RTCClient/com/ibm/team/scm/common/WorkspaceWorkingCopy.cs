using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    /// <summary>A repository workspace of a repository that the client works with.</summary>
    public class WorkspaceWorkingCopy
    {
        public WorkspaceWorkingCopy(ITeamRepository repository, string itemId)
        {
            Repository = repository;
            ItemId = itemId;
        }

        public ITeamRepository Repository { get; private set; }

        public string ItemId { get; private set; }
    }
}
