/*
 * Loads a preferences XML file into a list of UserPreference entries, lets callers find, add,
 * replace and remove entries by tag and id, and writes the whole list back on Save. Read and Write
 * recurse: each entry becomes an element with an id attribute, a "value" child per key carrying a
 * key attribute, and a nested element per child entry. Changes stay in memory until Save, while
 * DeletePreferences removes the file at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// A preferences file of the user: an XML document of UserPreference entries under a root tag.
    /// A relative file name is taken in the user's application data folder (IBM\RTC).
    /// </summary>
    public class UserPreferences
    {
        /// <summary>
        /// Used as the root element name when writing; on load the root's name is not checked, only
        /// its child elements are read.
        /// </summary>
        private const string DEFAULT_ROOT_TAG = "preferences";
        private const string ATTR_ID = "id";
        private const string TAG_VALUE = "value";
        private const string ATTR_KEY = "key";

        private readonly string path;
        private readonly string rootTag;
        /// <summary>
        /// Kept in file order; AddPreference and the file itself can put two entries with the same
        /// tag and id here, and lookups then return the first.
        /// </summary>
        private readonly List<UserPreference> preferences = new List<UserPreference>();

        private UserPreferences(string path, string rootTag)
        {
            this.path = path;
            this.rootTag = rootTag;
        }

        public static UserPreferences GetCurrentPreferences(string fileName)
        {
            return GetCurrentPreferences(fileName, DEFAULT_ROOT_TAG);
        }

        /// <summary>
        /// Reads the preferences file; a missing file gives empty preferences.
        /// </summary>
        public static UserPreferences GetCurrentPreferences(string fileName, string rootTag)
        {
            // A rooted name is used as it is; a relative one, such as "compare.xml", is joined
            // under two fixed subfolders of the user's application data folder.
            string path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IBM", "RTC", fileName);
            UserPreferences result = new UserPreferences(path, rootTag);
            if (File.Exists(path))
            {
                XmlDocument document = new XmlDocument();
                // Malformed XML makes Load throw, and nothing here catches it, so the caller gets
                // the exception rather than empty preferences.
                document.Load(path);
                foreach (XmlNode node in document.DocumentElement.ChildNodes)
                {
                    // Comments, text and whitespace directly under the root are skipped.
                    if (node is XmlElement)
                    {
                        result.preferences.Add(Read((XmlElement) node));
                    }
                }
            }
            return result;
        }

        /// <returns>the entries of that tag</returns>
        public UserPreference[] GetPreferences(string tag)
        {
            // Returns a new array, empty when no entry has the tag, so callers may change it
            // without touching the list.
            return preferences.FindAll(p => p.Tag == tag).ToArray();
        }

        /// <returns>the entry of that tag and id, or null</returns>
        public UserPreference GetPreferences(string tag, string id)
        {
            return preferences.Find(p => p.Tag == tag && p.Id == id);
        }

        public void AddPreference(UserPreference preference)
        {
            preferences.Add(preference);
        }

        /// <summary>Replaces the entry of the same tag and id, or adds it.</summary>
        public void UpdatePreference(UserPreference preference)
        {
            // Only the first match is replaced, and it keeps its place in the list.
            int index = preferences.FindIndex(p => p.Tag == preference.Tag && p.Id == preference.Id);
            if (index < 0)
            {
                preferences.Add(preference);
            }
            else
            {
                preferences[index] = preference;
            }
        }

        public void RemovePreference(string tag, string id)
        {
            // Unlike UpdatePreference, this removes every entry with that tag and id.
            preferences.RemoveAll(p => p.Tag == tag && p.Id == id);
        }

        public void ClearPreferences()
        {
            preferences.Clear();
        }

        /// <summary>Forgets all entries and deletes the file.</summary>
        public void DeletePreferences()
        {
            preferences.Clear();
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void Save()
        {
            // The application data subfolders may not exist before the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            XmlDocument document = new XmlDocument();
            // The file is rebuilt from the entries each time, so comments or text in the old file
            // are lost.
            XmlElement root = document.CreateElement(rootTag);
            document.AppendChild(root);
            foreach (UserPreference preference in preferences)
            {
                root.AppendChild(Write(document, preference));
            }
            document.Save(path);
        }

        private static UserPreference Read(XmlElement element)
        {
            // An element without an id attribute gets an empty id, so it matches lookups for an
            // empty id, not for null.
            UserPreference preference = new UserPreference(element.Name, element.GetAttribute(ATTR_ID));
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                {
                    continue;
                }
                // Write gives every entry element an id but value elements only a key, so a child
                // entry tagged "value" still reads back as an entry.
                if (child.Name == TAG_VALUE && !child.HasAttribute(ATTR_ID))
                {
                    // If a key appears twice, Put keeps the later value.
                    preference.Put(child.GetAttribute(ATTR_KEY), child.InnerText);
                }
                else
                {
                    preference.AddChildPreference(Read(child));
                }
            }
            return preference;
        }

        private static XmlElement Write(XmlDocument document, UserPreference preference)
        {
            XmlElement element = document.CreateElement(preference.Tag);
            element.SetAttribute(ATTR_ID, preference.Id);
            foreach (KeyValuePair<string, string> value in preference.Values)
            {
                // Null values are dropped, so after a save and reload Get still returns null for
                // them.
                if (value.Value != null)
                {
                    XmlElement valueElement = document.CreateElement(TAG_VALUE);
                    valueElement.SetAttribute(ATTR_KEY, value.Key);
                    valueElement.InnerText = value.Value;
                    element.AppendChild(valueElement);
                }
            }
            foreach (UserPreference child in preference.Children)
            {
                element.AppendChild(Write(document, child));
            }
            return element;
        }
    }
}
