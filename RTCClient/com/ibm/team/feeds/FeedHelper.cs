/*
 * Fetches a channel's feed through the repository's REST service manager and parses each Atom
 * entry into a NewsItem. The channel keeps only unseen items, and an event is raised for those.
 * Finally the download time is recorded for the current user of that repository.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.feeds
{
    public static class FeedHelper
    {
        /// <summary>
        /// Downloads the channel's feed (an Atom document) from its repository, announces the news items not
        /// seen before through FeedsEventMediator.NewsStatusChanged, then stores the download time for the user.
        /// </summary>
        public static void RefreshFeed(Channel channel)
        {
            // The time is taken before the request, so the stored time is never later than when
            // the feed was asked for.
            DateTime downloadTime = DateTime.UtcNow;
            ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(channel.Repository);
            byte[] feed = manager.GetFeedRestServiceInterface<IFeedRestService>().getFeed(new ParmsFeed { url = channel.getUrl() }, null);

            XmlDocument document = new XmlDocument();
            document.Load(new MemoryStream(feed));
            List<NewsItem> items = new List<NewsItem>();
            // GetElementsByTagName searches every descendant, but matches only "entry" elements in
            // the Atom namespace.
            foreach (XmlElement entry in document.DocumentElement.GetElementsByTagName("entry", NewsItem.ATOM_NAMESPACE_URI))
            {
                items.Add(new NewsItem(channel, entry));
            }
            // AddNews drops ids the channel already holds, so listeners hear only of new items and
            // get no event when none are new.
            NewsItem[] added = channel.AddNews(items);
            if (added.Length > 0)
            {
                FeedsEventMediator.DefaultInstance.RaiseNewsStatusChanged(added);
            }
            // Info is keyed by the repository id, which SetRepository may have changed. The user
            // can be null when no connection to that repository is known.
            string user = ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(channel.Info.RepositoryId);
            FeedTimeStampManager.Instance.SetLastDownloadTime(channel.getUrl(), user, downloadTime);
        }
    }
}
