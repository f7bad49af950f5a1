using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common
{
    /// <summary>
    /// A component as the client shows and edits it: its repository, id and name, who may read it
    /// and who owns it.
    /// </summary>
    public class ComponentWorkingCopy
    {
        public ComponentWorkingCopy(ITeamRepository repository, string itemId, string name,
            SourceArtifactVisibility visibility, ComponentOwnerWorkingCopy owner)
        {
            Repository = repository;
            ItemId = itemId;
            Name = name;
            Visibility = visibility;
            Owner = owner;
        }

        public ITeamRepository Repository { get; private set; }

        public string ItemId { get; private set; }

        public string Name { get; private set; }

        public SourceArtifactVisibility Visibility { get; private set; }

        public ComponentOwnerWorkingCopy Owner { get; private set; }
    }
}
