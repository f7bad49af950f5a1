using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.stubs;
using Xunit;

namespace com.ibm.team.tests
{
    public class FeedTests
    {
        private const string CORE_TEAM = "_TeamArea0000000000000001";
        private const string DELIVERY = "com.ibm.team.scm.eventCategory.delivery";
        private const string BOB_WORKSPACE = "_WorkspaceBob000000000001";

        /// <summary>
        /// As DeliverFeedSynchronizer does for a stream owned by a team area: the area's feed, refreshed, tells of
        /// each delivery into the stream once; a new delivery is dated after the stored download time, an old one before.
        /// </summary>
        [Fact]
        public void DeliveriesIntoATeamAreasStreamAreNewsNewerThanTheLastDownload()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository = standIn.LoggedIn("alice");
                TeamAreaWorkingCopy teamArea = new TeamAreaWorkingCopy(repository, ProcessClient.DefaultInstance.GetTeamAreaByUUID(repository, CORE_TEAM, null),
                    ProcessClient.DefaultInstance.GetProjectAreaForTeamArea(repository, CORE_TEAM, null));
                Channel feed;
                FeedFactory.DefaultInstance().AddTeamAreaFeed(teamArea, out feed);
                string user = ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(feed.Info.RepositoryId);

                List<NewsItem> news = new List<NewsItem>();
                List<DateTime> lastDownloads = new List<DateTime>();
                EventHandler<NewsEventArgs> listener = (sender, e) =>
                {
                    news.AddRange(e.AddedNews);
                    lastDownloads.Add(FeedTimeStampManager.Instance.GetLastDownloadTime(feed.getUrl(), user).ToUniversalTime());
                };
                FeedsEventMediator.DefaultInstance.NewsStatusChanged += listener;
                try
                {
                    // the Core Team's stream had one delivery (the Main Stream's is in the project area's feed)
                    FeedHelper.RefreshFeed(feed);
                    NewsItem old = news.Single();
                    Assert.Equal(DELIVERY, old.getCategory());
                    Assert.Equal(BOB_WORKSPACE, old.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, "Workspace"));
                    Assert.Same(feed, old.getChannel());

                    standIn.Server.Part<ScmPart>().Deliveries.Add(new Dictionary<string, object>
                    {
                        { "streamItemId", "_StreamCoreTeam000000001" }, { "workspaceItemId", BOB_WORKSPACE },
                        { "changeSetItemId", "_ChangeSet000000000000002" }, { "date", DateTime.UtcNow.ToString("o") }
                    });
                    FeedHelper.RefreshFeed(feed);
                    FeedHelper.RefreshFeed(feed);
                    Assert.Equal(2, news.Count);
                    Assert.Equal(DELIVERY, news[1].getCategory());
                    Assert.True(news[1].LastUpdatedDate.UtcDateTime > lastDownloads[1]);
                    Assert.True(old.LastUpdatedDate.UtcDateTime < lastDownloads[1]);

                    // the time stamps are kept in the preferences: the program's next start reads them back
                    FeedTimeStampManager restarted = (FeedTimeStampManager) Activator.CreateInstance(typeof(FeedTimeStampManager), true);
                    Assert.Equal(FeedTimeStampManager.Instance.GetLastDownloadTime(feed.getUrl(), user), restarted.GetLastDownloadTime(feed.getUrl(), user));
                    Assert.NotEqual(DateTime.MinValue, restarted.GetLastDownloadTime(feed.getUrl(), user));
                }
                finally
                {
                    FeedsEventMediator.DefaultInstance.NewsStatusChanged -= listener;
                }
            }
        }
    }
}
