/*
 * Keeps the SCM Explorer's feed subscriptions in step with the sync targets and turns incoming
 * delivery news into a sync-cache refresh. Getting DefaultInstance for the first time builds the
 * single instance, and its constructor subscribes to two mediators, so nothing is heard until
 * then. When the sync targets change, a background operation looks up each stream target's owning
 * project or team area and adds and refreshes a feed for it. When news arrives, items in the
 * delivery categories that are newer than the feed's last download are collected. A workspace
 * attribute on the first of them raises one pending-changes sync event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.utils;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Synchronizes the feeds subscribed by the SCM Explorer to which origin repositories we have
    /// logged in.
    /// </summary>
    internal sealed class DeliverFeedSynchronizer
    {
        /// <summary>
        /// Name of the custom feed attribute, in the default extension namespace, that
        /// ExtractWorkspaceId reads to find the delivering workspace.
        /// </summary>
        private const string WORKSPACE_ATTRIBUTE_NAME = "Workspace";

        /// <summary>
        /// News items whose category is not in this set are ignored by OnNewsStatusChanged.
        /// </summary>
        private static readonly HashSet<string> CATEGORIES = new HashSet<string>(new string[] { "com.ibm.team.scm.eventCategory.delivery", "com.ibm.team.scm.eventCategory.baselineDelivery" });
        /// <summary>
        /// Compared with the workspace owner's TypeName to choose between the team-area and
        /// project-area lookups.
        /// </summary>
        public const string TEAM_AREA = "com.ibm.team.process.TeamArea";
        public const string PROJECT_AREA = "com.ibm.team.process.ProjectArea";
        /// <summary>
        /// Guards the lazy creation in DefaultInstance, so two threads asking at once cannot build
        /// two instances and subscribe the handlers twice.
        /// </summary>
        private static object lockInstance = new object();
        private static DeliverFeedSynchronizer instance;
        public static DeliverFeedSynchronizer DefaultInstance
        {
            get
            {
                // The instance is never reset, so returning it after the lock is released always
                // gives the same object.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new DeliverFeedSynchronizer();
                    }
                }
                return instance;
            }
        }

        private DeliverFeedSynchronizer()
        {
            // The constructor is private, so DefaultInstance is the only way to build the object,
            // and building it is what registers both handlers.
            RTCTrace.Msg(TraceLevel.Info, "Initializing DeliverFeedSynchronizer");
            SyncEventsMediator.DefaultInstance.SyncTargetsChangedEvent += SyncTargetsChanged;
            FeedsEventMediator.DefaultInstance.NewsStatusChanged += OnNewsStatusChanged;
        }

        private void SyncTargetsChanged(object sender, SyncEventsMediator.SyncTargetsChangedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "DeliverFeedSynchronizer: sync targets changed, re-subscribe to feeds");

            List<TargetWorkspace> syncTargets = e.TargetWorkspaces;

            // The work runs through an OperationRunner with a hidden progress viewer, passing the
            // target list as input. The delegate returns null, so there is no result to use.
            OperationRunner<List<TargetWorkspace>, object> runner = new OperationRunner<List<TargetWorkspace>, object>(new HiddenProgressViewer());
            runner.Run(delegate(List<TargetWorkspace> targetWorkspaces, IProgressMonitor monitor)
            {
                try
                {
                    // Allots two units per target, one for the workspace details and one for the
                    // owning area, plus 10 more. For example, 3 targets give 3 * 2 + 10 = 16
                    // units.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, resources.ScmWinExplorerResources.Getting_Owners, targetWorkspaces.Count * 2 + 10);
                    foreach (TargetWorkspace tWspace in targetWorkspaces)
                    {
                        ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(tWspace.RepositoryUrl);
                        // A target whose URL gives no repository is skipped, and its two units are
                        // never used.
                        if (repository != null)
                        {
                            WorkspaceDetailsDTO workspace = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, tWspace.WorkspaceItemId, false, false, new SubProgressMonitor(monitor, 1));

                            // Feeds are only set up for streams. Null details and non-stream
                            // workspaces are skipped.
                            if (workspace != null && workspace.Stream)
                            {
                                ProjectAreaWorkingCopy projectArea;
                                TeamAreaWorkingCopy teamArea;

                                // The owner is either a project area or a team area, so at most
                                // one of the two out values comes back non-null, and at most one
                                // feed is made for each stream.
                                GetOwningProcessArea(repository, workspace, out projectArea, out teamArea, new SubProgressMonitor(monitor, 1));
                                try
                                {
                                    Channel feed = null;
                                    if (projectArea != null)
                                    {
                                        FeedFactory.DefaultInstance().AddProjectAreaFeed(projectArea, out feed);
                                        RTCTrace.Msg(TraceLevel.Info, "DeliverFeedSynchronizer: Added project area feed");
                                    }
                                    if (teamArea != null)
                                    {
                                        FeedFactory.DefaultInstance().AddTeamAreaFeed(teamArea, out feed);
                                        RTCTrace.Msg(TraceLevel.Info, "DeliverFeedSynchronizer: Added team area feed");
                                    }
                                    // feed stays null when neither area was found, so nothing is
                                    // refreshed for that stream.
                                    if (feed != null)
                                    {
                                        // The update interval is set to 1, and then the feed is
                                        // refreshed at once rather than waiting for the next
                                        // scheduled update.
                                        feed.setUpdateInterval(1);
                                        FeedHelper.RefreshFeed(feed);
                                    }
                                }
                                catch (Exception fe)
                                {
                                    // A failure to create or refresh a feed is logged, and the
                                    // loop goes on to the next target. Failures in the workspace
                                    // or area lookups are not caught here and end the loop.
                                    RTCTrace.Msg(TraceLevel.Info, "Error! Failed to create feed on Team Event Subscription: " + fe);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Done runs in finally, so the monitor is closed even when a lookup throws.
                    monitor.Done();
                }
                return null;
            }, syncTargets, null);
        }

        /// <summary>
        /// Resolves the workspace owner into working copies. A project-area owner gets one lookup
        /// that uses the whole monitor. A team-area owner gets two lookups of 50 units each: the
        /// team area, then the project area that holds it, and the two are combined into a
        /// TeamAreaWorkingCopy. Any other owner type, or a null owner, leaves both results null.
        /// </summary>
        private void GetOwningProcessArea(ITeamRepository repository, WorkspaceDetailsDTO workspace, out ProjectAreaWorkingCopy projectArea, out TeamAreaWorkingCopy teamArea, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, resources.ScmWinExplorerResources.GET_OWNING_PROCESS_AREA, 100);
            try
            {
                // Both out values are set before any lookup, so callers see null for every case
                // the branches below do not match.
                projectArea = null;
                teamArea = null;

                if (workspace != null && workspace.Owner != null)
                {
                    if (workspace.Owner.TypeName.Equals(PROJECT_AREA))
                    {
                        projectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, workspace.Owner.ItemId, monitor);
                    }
                    else if (workspace.Owner.TypeName.Equals(TEAM_AREA))
                    {
                        TeamAreaDTO teamAreaDto = ProcessClient.DefaultInstance.GetTeamAreaByUUID(repository, workspace.Owner.ItemId, new SubProgressMonitor(monitor, 50));
                        // If the team area is not found, teamArea stays null and no owning project
                        // is looked up.
                        if (teamAreaDto != null)
                        {
                            ProjectAreaWorkingCopy owningProjectArea = ProcessClient.DefaultInstance.GetProjectAreaForTeamArea(repository, teamAreaDto.ItemId, new SubProgressMonitor(monitor, 50));
                            teamArea = new TeamAreaWorkingCopy(repository, teamAreaDto, owningProjectArea);
                        }
                    }
                }
            }
            catch(Exception)
            {
                // Rethrows the original exception with its stack, so the caller's handling decides
                // what happens.
                throw;
            }
        }
        
        /// <summary>
        /// Handles a batch of added news. A null AddedNews ends the handler at once. Any error
        /// while filtering or processing is logged as a warning, and the whole batch is dropped.
        /// </summary>
        private void OnNewsStatusChanged(object sender, NewsEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, "DeliverFeedSynchronizer: News arrived");

            NewsItem[] addedNewsItems = args.AddedNews;
            if (addedNewsItems == null)
                return;

            {//Process "Delivery Events"
                // Holds one last-download time per feed URL for this batch only, so items from the
                // same feed look up the timestamp store just once.
                Dictionary<string, DateTime> downloadTimeCache = new Dictionary<string, DateTime>(5);
                List<NewsItem> deliverNewsItems = new List<NewsItem>();
                try
                {
                    foreach (NewsItem newsItem in addedNewsItems)
                    {
                        // The category test comes first, so IsEventNew and its timestamp lookup
                        // only run for delivery items.
                        if (DeliverFeedSynchronizer.CATEGORIES.Contains(newsItem.getCategory()) && IsEventNew(newsItem, downloadTimeCache))
                        {
                            deliverNewsItems.Add(newsItem);
                        }
                    }
                    if (deliverNewsItems.Count > 0)
                    {
                        ProcessDeliverEvents(deliverNewsItems, args.Dispatcher);
                    }
                }
                catch (Exception e)
                {
                    string ErrorMessage = "DeliverFeedSynchronizer: Error processing news items. Notification skipped for these events";
                    RTCTrace.Msg(TraceLevel.Warning, ErrorMessage + e);
                }
            }
        }
        
        /// <summary>
        /// An item counts as new only when its last-updated time is strictly later than the feed's
        /// last download, with both in UTC. For example, with a last download at 10:00 UTC, an item
        /// updated at 10:00 is not new and one updated at 10:01 is.
        /// </summary>
        private bool IsEventNew(NewsItem newsItem, Dictionary<string, DateTime> downloadTimeCache)
        {
            string feedURL = newsItem.getChannel().getUrl();
            DateTime lastDownload;
            if (downloadTimeCache.ContainsKey(feedURL))
            {
                lastDownload = downloadTimeCache[feedURL];
            }
            else
            {
                // On a cache miss, the timestamp is read for the repository's current user,
                // converted to UTC and cached under the feed URL.
                string currentUser = ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(newsItem.getChannel().Info.RepositoryId);
                DateTime downloadTime = FeedTimeStampManager.Instance.GetLastDownloadTime(feedURL, currentUser);
                // ToUniversalTime treats an Unspecified or Local DateTime as local time, so the
                // stored value is shifted by the local offset.
                lastDownload = downloadTime.ToUniversalTime();
                downloadTimeCache.Add(feedURL, lastDownload);
            }
            return newsItem.LastUpdatedDate.UtcDateTime.CompareTo(lastDownload) > 0;
        }

        /// <summary>
        /// Only the first item is examined. One sync-cache event covers the whole batch, whatever
        /// its size.
        /// </summary>
        private void ProcessDeliverEvents(IList<NewsItem> newsItems, Dispatcher dispatcher)
        {
            if (newsItems == null || newsItems.Count < 1) return;

            // NOTE: we just need one news item, so taking the first one
            NewsItem newsItem = newsItems.ElementAt(0);

            string workspaceId = ExtractWorkspaceId(newsItem);

            if (workspaceId != null)
            {
                // Raised only when the item carries a workspace attribute. A null id means nothing
                // is refreshed, though the trace below still runs.
                PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }

            RTCTrace.Msg(TraceLevel.Info, "DeliverFeedSynchronizer: Processed deliver events");
        }

        private string ExtractWorkspaceId(NewsItem newsItem)
        {
            return newsItem.getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, WORKSPACE_ATTRIBUTE_NAME);
        }
    }
}
