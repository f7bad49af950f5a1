using System;
using System.Xml;

namespace com.ibm.team.feeds.model
{
    /// <summary>One entry of a feed: its category, its date and its custom attributes (extension elements).</summary>
    public class NewsItem
    {
        internal const string ATOM_NAMESPACE_URI = "http://www.w3.org/2005/Atom";

        private readonly Channel channel;
        private readonly XmlElement entry;
        private readonly string category;

        internal NewsItem(Channel channel, XmlElement entry)
        {
            this.channel = channel;
            this.entry = entry;
            Id = entry["id", ATOM_NAMESPACE_URI].InnerText;
            XmlElement categoryElement = entry["category", ATOM_NAMESPACE_URI];
            category = categoryElement == null ? null : categoryElement.GetAttribute("term");
            LastUpdatedDate = XmlConvert.ToDateTimeOffset(entry["updated", ATOM_NAMESPACE_URI].InnerText);
        }

        internal string Id { get; private set; }

        public DateTimeOffset LastUpdatedDate { get; private set; }

        public string getCategory()
        {
            return category;
        }

        public Channel getChannel()
        {
            return channel;
        }

        /// <returns>the text of the entry's element of that name in that namespace, or null</returns>
        public string getCustomAttribute(string namespaceUri, string name)
        {
            XmlElement attribute = entry[name, namespaceUri];
            return attribute == null ? null : attribute.InnerText;
        }
    }
}
