/*
 * Maps each area's feed URL to one shared Channel, so subscribing to the same project or team area
 * twice returns the same channel. The two public entry points pass the area's repository, item
 * type and id to AddFeed. AddFeed builds the URL and then looks it up or adds it while holding the
 * lock on the dictionary. The factory is a lazily created singleton.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.feeds.model;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// Keeps the feeds the client subscribed to, one channel per feed URL: the news of a project or team area.
    /// </summary>
    public sealed class FeedFactory
    {
        private const string FEED_SERVICE = "service/com.ibm.team.repository.common.internal.IFeedService";

        private static readonly object lockInstance = new object();
        private static FeedFactory instance;
        private readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

        public static FeedFactory DefaultInstance()
        {
            // The lock lets two threads that first call this at once create only one factory.
            lock (lockInstance)
            {
                if (instance == null)
                {
                    instance = new FeedFactory();
                }
            }
            return instance;
        }

        private FeedFactory()
        {
        }

        public void AddProjectAreaFeed(ProjectAreaWorkingCopy projectArea, out Channel channel)
        {
            channel = AddFeed(projectArea.Parent, "ProjectArea", projectArea.DTO.ItemId);
        }

        public void AddTeamAreaFeed(TeamAreaWorkingCopy teamArea, out Channel channel)
        {
            channel = AddFeed(teamArea.Repository, "TeamArea", teamArea.ItemId);
        }

        /// <summary>The channel of the area's feed; a feed subscribed before is read from now on through this repository.</summary>
        private Channel AddFeed(ITeamRepository repository, string itemType, string itemId)
        {
            string baseUri = repository.ConnectionInfo.RepositoryURI;
            // A base URI without a trailing slash gets one before the service path, so the join
            // never doubles or drops it. The item id is escaped so a character such as "&" cannot
            // split the query.
            string url = (baseUri.EndsWith("/") ? baseUri : baseUri + "/") + FEED_SERVICE
                + "?itemType=" + itemType + "&itemUUID=" + Uri.EscapeDataString(itemId);
            // Locking keeps two callers for the same URL from both missing the lookup, since
            // Dictionary.Add throws on a duplicate key.
            lock (channels)
            {
                Channel channel;
                if (channels.TryGetValue(url, out channel))
                {
                    // The existing channel keeps its news and timer but is pointed at this
                    // repository, and its Info is rebuilt from it.
                    channel.SetRepository(repository);
                }
                else
                {
                    channel = new Channel(repository, url);
                    channels.Add(url, channel);
                }
                return channel;
            }
        }
    }
}
