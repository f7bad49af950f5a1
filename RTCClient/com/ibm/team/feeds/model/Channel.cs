using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;

namespace com.ibm.team.feeds.model
{
    /// <summary>A subscribed feed: its URL, the repository it is read from and the news items seen so far.</summary>
    public class Channel
    {
        private readonly string url;
        private readonly Dictionary<string, NewsItem> news = new Dictionary<string, NewsItem>();
        private Timer updateTimer;

        internal Channel(ITeamRepository repository, string url)
        {
            this.url = url;
            SetRepository(repository);
        }

        public ChannelInfo Info { get; private set; }

        internal ITeamRepository Repository { get; private set; }

        internal void SetRepository(ITeamRepository repository)
        {
            Repository = repository;
            Info = new ChannelInfo(repository.RepositoryId);
        }

        public string getUrl()
        {
            return url;
        }

        /// <summary>Refreshes the feed (FeedHelper.RefreshFeed) every so many minutes from now on.</summary>
        public void setUpdateInterval(int minutes)
        {
            lock (news)
            {
                if (updateTimer == null)
                {
                    updateTimer = new Timer(Update);
                }
                updateTimer.Change(TimeSpan.FromMinutes(minutes), TimeSpan.FromMinutes(minutes));
            }
        }

        private void Update(object state)
        {
            try
            {
                FeedHelper.RefreshFeed(this);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Channel: refreshing the feed " + url + " failed: " + e);
            }
        }

        /// <returns>those of the items the channel had not seen, now added to its news</returns>
        internal NewsItem[] AddNews(IEnumerable<NewsItem> items)
        {
            lock (news)
            {
                NewsItem[] added = items.Where(i => !news.ContainsKey(i.Id)).ToArray();
                foreach (NewsItem item in added)
                {
                    news[item.Id] = item;
                }
                return added;
            }
        }
    }

    /// <summary>Where a channel's news come from.</summary>
    public class ChannelInfo
    {
        public ChannelInfo(string repositoryId)
        {
            RepositoryId = repositoryId;
        }

        public string RepositoryId { get; private set; }
    }
}
