using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using com.ibm.team.explorer.scm.events;
using com.ibm.team.feeds;
using com.ibm.team.feeds.events;
using com.ibm.team.feeds.model;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.events;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.util;
using com.ibm.team.stubs;
using Xunit;

namespace com.ibm.team.tests
{
    /// <summary>The background services the start brings up (auto check-in, deliver feeds), each in a start of its own.</summary>
    public class BackgroundServicesTests
    {
        /// <summary>
        /// The named Explorer method runs inside StartTests.InDomain and stores its outcome under
        /// the domain data key "result"; this test compares that string.
        /// </summary>
        [Fact]
        public void ARefreshChecksInTheLocalChangesOnlyWhenAutoCheckInIsOn()
        {
            Assert.Equal("checked in", StartTests.InDomain("AutoCheckIn"));
        }

        [Fact]
        public void TheShellsModeChangeToHeadlessTakesAutoCheckInOffAndBackToGuiPutsItBack()
        {
            Assert.Equal("checked in", StartTests.InDomain("ModeChange"));
        }

        [Fact]
        public void ADeliveryIntoTheTeamAreasStreamOfTheSandboxReachesItAsNewsAndShowsIncoming()
        {
            Assert.Equal("incoming", StartTests.InDomain("DeliverFeed"));
        }
    }

    internal static partial class Explorer
    {
        /// <summary>
        /// Bounds each wait on a feed event, so a missing event fails the Assert instead of hanging
        /// the run.
        /// </summary>
        private static readonly TimeSpan WAIT = TimeSpan.FromSeconds(20);

        /// <summary>
        /// The start, then Alice's sandbox set current. A host without a display can't answer the question ScmInitializer
        /// asks on a new current sandbox (a WPF dialog; Mono lacks WPF): its handler is taken off the event first.
        /// </summary>
        private static string StartedSandbox(StandIn standIn, out ITeamRepository repository)
        {
            Initialize();
            // The event's non-public backing field is read because only the delegate itself can
            // list its handlers from outside the class.
            FieldInfo connected = typeof(FilesystemEventMediator).GetField("SandboxConnected", BindingFlags.Instance | BindingFlags.NonPublic);
            // Only handlers declared in ScmInitializer are removed; every other SandboxConnected
            // handler stays attached.
            foreach (Delegate handler in ((Delegate) connected.GetValue(FilesystemEventMediator.DefaultInstance)).GetInvocationList()
                .Where(h => h.Method.DeclaringType.Name == "ScmInitializer"))
            {
                // This has to happen before Sandbox below, because that call makes the sandbox
                // current and so raises SandboxConnected.
                FilesystemEventMediator.DefaultInstance.SandboxConnected -= (EventHandler<SandboxEventArgs>) handler;
            }
            return FilesystemTests.Sandbox(standIn, out repository);
        }

        /// <summary>A changed file stays a local change through a refresh while the preference AutoCheckIn is off; once it is on, the refresh checks it in.</summary>
        private static void AutoCheckIn()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = StartedSandbox(standIn, out repository);
                string main = Path.Combine(sandbox, "src", "main.c");
                // Appending makes the file differ from its loaded content without depending on
                // what that content is.
                File.AppendAllText(main, "// changed\n");
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, new NullProgressMonitor());
                // With AutoCheckIn still off, main.c is the one unresolved file after the refresh.
                Assert.Equal(new[] { main }, SyncCache.Instance.GetUnresolvedFiles(new NullProgressMonitor()).Select(u => u.path));

                // the preference page changes the policy and says so
                RTCShellPreferencesManager.DefaultInstance.GetShellPreferences().CheckInPoliciesPreferences.AutoCheckIn = true;
                // Setting the preference alone is not enough; the mediator call tells the
                // listeners that the policy changed.
                ScmWinExplorerEventsMediator.DefaultInstance.OnCheckPoliciesChanged();
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, new NullProgressMonitor());
                Assert.Empty(SyncCache.Instance.GetUnresolvedFiles(new NullProgressMonitor()));
                AppDomain.CurrentDomain.SetData("result", "checked in");
            }
        }

        /// <summary>With auto check-in on, the shell's change to HEADLESS leaves a changed file a local change through a refresh; back to GUI, the refresh checks it in.</summary>
        private static void ModeChange()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = StartedSandbox(standIn, out repository);
                // Auto check-in is turned on first, so the HEADLESS change below is the only thing
                // that turns it off.
                RTCShellPreferencesManager.DefaultInstance.GetShellPreferences().CheckInPoliciesPreferences.AutoCheckIn = true;
                ScmWinExplorerEventsMediator.DefaultInstance.OnCheckPoliciesChanged();

                // The mode changes before the edit, so the refresh that follows runs in HEADLESS.
                ShellModeEventsMediator.DefaultInstance.OnModeChangeEvent(ModeOfOperation.HEADLESS, new NullProgressMonitor());
                string main = Path.Combine(sandbox, "src", "main.c");
                File.AppendAllText(main, "// changed\n");
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, new NullProgressMonitor());
                Assert.Equal(new[] { main }, SyncCache.Instance.GetUnresolvedFiles(new NullProgressMonitor()).Select(u => u.path));

                // Back in GUI, auto check-in is on again and the refresh checks in the earlier
                // change.
                ShellModeEventsMediator.DefaultInstance.OnModeChangeEvent(ModeOfOperation.GUI, new NullProgressMonitor());
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, new NullProgressMonitor());
                Assert.Empty(SyncCache.Instance.GetUnresolvedFiles(new NullProgressMonitor()));
                AppDomain.CurrentDomain.SetData("result", "checked in");
            }
        }

        /// <summary>
        /// Alice's and Bob's workspaces flow to the Core Team's stream. Setting Alice's sandbox subscribes the team area's
        /// feed; Bob's delivery into the stream comes with the feed's next refresh and the sandbox's file shows incoming.
        /// </summary>
        private static void DeliverFeed()
        {
            using (StandIn standIn = new StandIn())
            {
                // Both workspaces flow to the Core Team's stream, so Bob's delivery lands where
                // the team area's feed reports it.
                foreach (string workspace in new[] { "_WorkspaceAlice0000000001", "_WorkspaceBob000000000001" })
                {
                    standIn.Server.Part<ScmPart>().FindWorkspace(workspace)["flowTargetItemId"] = "_StreamCoreTeam000000001";
                }
                List<NewsItem> news = new List<NewsItem>();
                AutoResetEvent arrived = new AutoResetEvent(false), refreshed = new AutoResetEvent(false);
                // Both handlers are attached before the sandbox is set, so news and cache updates
                // raised while setting it are not missed.
                FeedsEventMediator.DefaultInstance.NewsStatusChanged += (sender, e) => { news.AddRange(e.AddedNews); arrived.Set(); };
                SandboxInformatonCache.DefaultInstance.SandboxCacheUpdated += (sender, e) => refreshed.Set();
                ITeamRepository repository;
                string sandbox = StartedSandbox(standIn, out repository);
                Assert.True(arrived.WaitOne(WAIT));
                // Exactly one news item has arrived at this point: the one from the team-area
                // subscription.
                Channel feed = news.Single().getChannel();
                Assert.EndsWith("?itemType=TeamArea&itemUUID=_TeamArea0000000000000001", feed.getUrl());
                // Drains the pending refreshes until one second passes with none, so the WaitOne
                // further down only sees the refresh started by Bob's delivery.
                while (refreshed.WaitOne(TimeSpan.FromSeconds(1)))
                {
                    // the refreshes the sandbox and the first news started
                }
                string main = Path.Combine(sandbox, "src", "main.c");
                Assert.False(SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(main).Incoming);

                new FilesystemTests().BobDelivers(repository, "int main() { return 2; }\n");
                // The delivery alone does not mark the file incoming; only the feed refresh brings
                // it in.
                Assert.False(SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(main).Incoming);
                FeedHelper.RefreshFeed(feed);
                // news is read without waiting on arrived, so this relies on the handler having
                // added the item before RefreshFeed returns.
                Assert.Equal("_WorkspaceBob000000000001", news.Last().getCustomAttribute(FeedsConstants.DEFAULT_EXTENSION_NAMESPACE_URI, "Workspace"));
                // Waits for the cache refresh that the delivery's news starts.
                Assert.True(refreshed.WaitOne(WAIT));
                // The outcome is stored as a string rather than asserted here, so the outer test
                // reports "not incoming" by value.
                AppDomain.CurrentDomain.SetData("result", SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(main).Incoming ? "incoming" : "not incoming");
            }
        }
    }
}
