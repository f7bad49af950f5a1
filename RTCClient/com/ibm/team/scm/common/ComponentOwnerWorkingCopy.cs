namespace com.ibm.team.scm.common
{
    /// <summary>
    /// The owner of a component: a contributor, or a project or team area (then with the name of
    /// the project area it belongs to, when known).
    /// </summary>
    public class ComponentOwnerWorkingCopy
    {
        public const string CONTRIBUTOR = "Contributor";

        /// <summary>A contributor owner.</summary>
        public ComponentOwnerWorkingCopy(string itemId, string name)
            : this(itemId, name, CONTRIBUTOR)
        {
        }

        /// <param name="type">"Contributor", "ProjectArea" or "TeamArea"</param>
        public ComponentOwnerWorkingCopy(string itemId, string name, string type)
        {
            ItemId = itemId;
            Name = name;
            Type = type;
        }

        public string ItemId { get; private set; }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public string OptionalProjectAreaName { get; set; }
    }
}
