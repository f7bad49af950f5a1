using System.Collections.Generic;

namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// One entry of a preferences file: a tag and an id, string values by key, and child entries.
    /// </summary>
    public class UserPreference
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly List<UserPreference> children = new List<UserPreference>();

        public UserPreference(string tag, string id)
        {
            Tag = tag;
            Id = id;
        }

        public string Tag { get; private set; }

        public string Id { get; private set; }

        internal IDictionary<string, string> Values
        {
            get { return values; }
        }

        internal IList<UserPreference> Children
        {
            get { return children; }
        }

        /// <returns>the value of the key, or null</returns>
        public string Get(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void Put(string key, string value)
        {
            values[key] = value;
        }

        /// <returns>the child of that tag and id, or null</returns>
        public UserPreference GetChildPreference(string tag, string id)
        {
            return children.Find(c => c.Tag == tag && c.Id == id);
        }

        public void AddChildPreference(UserPreference child)
        {
            children.Add(child);
        }

        public void RemoveChildPreference(UserPreference child)
        {
            children.Remove(child);
        }
    }
}
