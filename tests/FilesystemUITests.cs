/*
 * Drives the SCM UI helper utilities and operations the way the Explorer file commands call them,
 * each test on a sandbox made by FilesystemTests.Sandbox against a StandIn server. A test writes
 * files on disk, calls a helper such as CheckinUndoUtility, LockUnlockUtility,
 * ShareDisconnectUtility or an accept operation, then reads the outcome back through
 * SandboxInformatonCache, SyncCache or FilesystemClient. Notifications captures the messages a
 * helper reports through ClientEnvironment, so no UI is needed. Paths and Dirty shorten argument
 * lists and the dirty check. Several tests call FilesystemTests.BobDelivers to put Bob's change on
 * the stream before Alice accepts it, and they share process-wide caches and the current copy file
 * area.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.share;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using Xunit;

namespace com.ibm.team.tests
{
    /// <summary>The SCM UI utilities as the Explorer file commands call them, against the stand-in on a temporary sandbox.</summary>
    public class FilesystemUITests
    {
        /// <summary>
        /// The same ids as in FilesystemTests, matching the workspace and component that Sandbox
        /// loads.
        /// </summary>
        private const string ALICE_WORKSPACE = "_WorkspaceAlice0000000001";
        private const string CORE = "_CompCore0000000000000001";

        /// <summary>
        /// Records each notification's message so a test can assert what a helper reported.
        /// </summary>
        private class Notifications : INotificationProvider
        {
            public readonly List<string> Messages = new List<string>();

            public void SetNotification(NotificationData notification)
            {
                Messages.Add(notification.Message);
            }
        }

        /// <summary>
        /// Turns the params array into the List&lt;string&gt; the utilities take.
        /// </summary>
        private static List<string> Paths(params string[] paths)
        {
            return paths.ToList();
        }

        /// <summary>
        /// True when the file has local changes not yet checked in.
        /// </summary>
        private static bool Dirty(string sandbox, string path)
        {
            return FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, new NullProgressMonitor()).Dirty;
        }

        [Fact]
        public void ChecksInToNewAndExistingChangeSetsEditsTheCommentAndUndoes()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = FilesystemTests.Sandbox(standIn, out repository);
                string share = Path.Combine(sandbox, "src"), main = Path.Combine(share, "main.c"), util = Path.Combine(share, "util.c"), added = Path.Combine(share, "new.c");
                File.WriteAllText(main, "int main() { return 1; }\n");
                File.WriteAllText(util, "int util = 2;\n");

                // Both files go into one change set commented "Two files"; afterwards neither is
                // dirty and main.c shows as outgoing.
                CheckinUndoUtility.CheckIn(sandbox, share, Paths(main, util), false, "Two files");
                Assert.False(Dirty(sandbox, main) || Dirty(sandbox, util));
                Assert.True(SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(main).Outgoing);

                // the check-in menu lists the component's outgoing change set; checking in to it adds the new file
                File.WriteAllText(added, "new\n");
                // The refresh lets the cache see new.c before the change-set menu data is read.
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, Paths(added), new NullProgressMonitor());
                // ChangesetInformationCache is keyed by component and workspace; Single fails
                // unless Core in Alice's workspace has exactly one change set.
                ChangesetInfo changeSet = SandboxInformatonCache.DefaultInstance.ChangesetInformationCache[new ChangeSetKey(CORE, ALICE_WORKSPACE)].Single();
                Assert.True(changeSet.IsCurrent);
                Assert.Equal("Two files", changeSet.ChangesetComment);
                // Checking in by change-set id adds new.c to the existing change set instead of
                // opening another.
                CheckinUndoUtility.CheckinToAChangeset(sandbox, share, Paths(added), changeSet.ChangeSetId, false, "");
                Assert.False(Dirty(sandbox, added));
                OutgoingFileSyncInformation[] outgoing;
                // The change set is looked up through main.c's id; three versionable ids means
                // main.c, util.c and new.c all sit in it.
                SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(new[] { "_FileMain0000000000000001" }, out outgoing, new NullProgressMonitor());
                Assert.Equal(3, outgoing.Single().changeSetSyncDTO.VersionableItemIds.Length);
                // The comment is set through new.c and read back through main.c, so both files
                // reach the same change set.
                CheckinUndoUtility.SetOutgoingChangeSetComment(sandbox, Paths(added), "Three files", new NullProgressMonitor());
                SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(new[] { "_FileMain0000000000000001" }, out outgoing, new NullProgressMonitor());
                Assert.Equal("Three files", outgoing.Single().changeSetSyncDTO.Comment);

                File.WriteAllText(util, "undone\n");
                // Undo takes util.c's local-change versionable ids and restores the content
                // checked in earlier, not the loaded content.
                CheckinUndoUtility.Undo(sandbox, share, Paths(util), SyncCache.Instance.GetTargetVersionableIdsForLocalChange(util, new NullProgressMonitor()));
                Assert.Equal("int util = 2;\n", File.ReadAllText(util));

                // nothing to check in: the message, and no new change set
                Notifications notifications = new Notifications();
                // The provider is process-wide, so it is reset in finally even if CheckIn throws,
                // and later tests do not write into this list.
                ClientEnvironment.CurrentINotificationProvider = notifications;
                try
                {
                    // main.c has not changed since its check-in.
                    CheckinUndoUtility.CheckIn(sandbox, share, Paths(main), false, "Nothing");
                }
                finally
                {
                    ClientEnvironment.CurrentINotificationProvider = null;
                }
                // Exactly one message is reported, the nothing-to-check-in text.
                Assert.Equal(new[] { ScmUILibraryCommonMessages.NothingToCheckIn }, notifications.Messages);
                SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(new[] { "_FileMain0000000000000001" }, out outgoing, new NullProgressMonitor());
                // The outgoing change set is still the earlier one, so no new change set was made.
                Assert.Equal(changeSet.ChangeSetId, outgoing.Single().changesetId);
            }
        }

        [Fact]
        public void LinksArtifactsLocksIgnoresMovesAndRenames()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = FilesystemTests.Sandbox(standIn, out repository);
                string share = Path.Combine(sandbox, "src"), main = Path.Combine(share, "main.c"), util = Path.Combine(share, "util.c"), log = Path.Combine(share, "build.log");

                FilesystemClient client = FilesystemClient.DefaultInstance;
                // Two links are added and the first is removed, leaving only the second.
                client.AddRelatedArtifact(sandbox, main, "https://example.org/wi/1", new NullProgressMonitor());
                client.AddRelatedArtifact(sandbox, main, "https://example.org/wi/2", new NullProgressMonitor());
                client.RemoveRelatedArtifact(sandbox, main, "https://example.org/wi/1", new NullProgressMonitor());
                Assert.Equal(new[] { "https://example.org/wi/2" }, client.GetRelatedArtifacts(sandbox, main, new NullProgressMonitor()));

                // The lock shows in SandboxUtil, in the item's sync info and in
                // LockedResourcesCache, where it counts as a user lock.
                LockUnlockUtility.LockResourcesInDefaultFlowTarget(Paths(main), false);
                Assert.True(SandboxUtil.IsLocked(main) && SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(main).Locked);
                Assert.True(LockedResourcesCache.Instance.GetLockInfo(main).IsUserLock);
                LockUnlockUtility.UnlockResourcesInDefaultFlowTarget(Paths(main));
                Assert.False(SandboxUtil.IsLocked(main));

                File.WriteAllText(log, "log\n");
                // Ignore adds the file name to .jazzignore in the share folder; Unignore takes it
                // out again.
                IgnoreUnignoreUtility.Ignore(sandbox, share, Paths(log));
                Assert.Contains("build.log", File.ReadAllText(Path.Combine(share, ".jazzignore")));
                Assert.True(SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(log).Ignored);
                IgnoreUnignoreUtility.Unignore(sandbox, share, Paths(log));
                Assert.DoesNotContain("build.log", File.ReadAllText(Path.Combine(share, ".jazzignore")));

                string lib = Path.Combine(share, "lib");
                // The move and the rename both change the files on disk and leave them unresolved
                // in the sandbox.
                MoveFilesUtility.Move(sandbox, Paths(util), lib, new NullProgressMonitor());
                RenameFilesUtility.Rename(sandbox, main, "start.c", new NullProgressMonitor());
                Assert.True(File.Exists(Path.Combine(lib, "util.c")) && File.Exists(Path.Combine(share, "start.c")) && !File.Exists(main));
                Assert.True(SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(Path.Combine(share, "start.c")).Unresolved);
                // Assert.Subset takes the superset first: both file ids must be among the
                // unresolved version ids, and other unresolved items are allowed.
                Assert.Subset(new HashSet<string>(SyncCache.Instance.GetUnresolvedFiles(new NullProgressMonitor()).Select(u => u.versionId)),
                    new HashSet<string> { "_FileMain0000000000000001", "_FileUtil0000000000000002" });
            }
        }

        [Fact]
        public void SetsRefreshesUnsetsAndRepairsTheSandbox()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = FilesystemTests.Sandbox(standIn, out repository);
                string main = Path.Combine(sandbox, "src", "main.c");

                // Disconnecting through a file clears the current copy file area;
                // SetSandboxWithRefresh finds the sandbox from the file and makes it current
                // again.
                FilesystemSandboxUtil.DisconnectSandbox(main);
                Assert.Null(SyncCache.Instance.GetCopyFileArea());
                FilesystemSandboxUtil.SetSandboxWithRefresh(main);
                Assert.Equal(sandbox, SyncCache.Instance.GetCopyFileArea());

                Assert.False(SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(main).Unresolved);
                File.WriteAllText(main, "changed\n");
                // The refresh picks up the direct write to main.c, which was resolved before it.
                FilesystemSandboxUtil.RefreshSandboxAndRemoteChangesWithProgress(main);
                Assert.True(SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(main).Unresolved);

                // truncated metadata: setting the sandbox announces it corrupt (ScmInitializer then offers the repair)
                string metadata = Path.Combine(sandbox, SandboxUtil.METADATA_FOLDER, "sandbox.json");
                // Keeps only the first 40 characters of sandbox.json, so the metadata is no longer
                // complete.
                File.WriteAllText(metadata, File.ReadAllText(metadata).Substring(0, 40));
                // Disconnecting first means the set below starts with no current sandbox.
                FilesystemSandboxUtil.DisconnectSandbox(main);
                List<string> corrupt = new List<string>();
                System.EventHandler<SyncEventsMediator.SandboxCorruptionEventArgs> listener = (sender, e) => corrupt.Add(e.Sandbox);
                SyncEventsMediator.DefaultInstance.SandboxCorruptionEvent += listener;
                // Any exception type passes, since the test checks the event rather than the
                // exception.
                Assert.ThrowsAny<System.Exception>(() => SyncCache.Instance.SetCurrentCopyFileArea(sandbox, new NullProgressMonitor()));
                // The listener comes off the shared mediator right after the call, so it does not
                // outlive this test.
                SyncEventsMediator.DefaultInstance.SandboxCorruptionEvent -= listener;
                Assert.Equal(new[] { sandbox }, corrupt);
                // Repair, given a file in the sandbox, makes the sandbox current again and keeps
                // main.c's local edit, which is still dirty.
                RepairUtil.Repair(main, new NullProgressMonitor());
                Assert.Equal(sandbox, SyncCache.Instance.GetCopyFileArea());
                Assert.True(Dirty(sandbox, main));
            }
        }

        [Fact]
        public void ComparesAcceptsIncomingChangesAndResolvesAConflict()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = FilesystemTests.Sandbox(standIn, out repository);
                string share = Path.Combine(sandbox, "src"), main = Path.Combine(share, "main.c"), util = Path.Combine(share, "util.c");
                // Only util.c is changed locally; Bob changes main.c and the stream already
                // changes util.c, so main.c is purely incoming while util.c conflicts with the
                // local edit.
                File.WriteAllText(util, "alice util\n");
                new FilesystemTests().BobDelivers(repository, "bob\n");
                // The refresh makes the cache see Bob's delivery.
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, Paths(main, util), new NullProgressMonitor());
                SandboxInformatonCache cache = SandboxInformatonCache.DefaultInstance;
                Assert.True(cache.GetSandboxItemSyncInfo(main).Incoming && !cache.GetSandboxItemSyncInfo(main).Conflict);
                Assert.True(cache.GetSandboxItemSyncInfo(util).LocalConflict);
                // what the compare commands compare main.c with: its workspace version and the flow target's
                Assert.Equal("int main() { return parse(); }\n", File.ReadAllText(CompareWithUtility.GetRemoteVersion(sandbox, main, false, new NullProgressMonitor())));
                Assert.Equal("bob\n", File.ReadAllText(CompareWithUtility.GetRemoteVersion(sandbox, main, true, new NullProgressMonitor())));

                // the default preference (CheckInBeforeAccept): the local change of util.c is checked in first
                AcceptScmPreferences prefs = new AcceptScmPreferences(false, AcceptScmPreferences.PendingChangesOption.CHECKIN_ALL);
                // Run returns true here; accepting main.c also checks in util.c's pending change,
                // which is why util.c is no longer dirty.
                Assert.True(new AcceptVersionablesOperation(new AcceptParameters { sandbox = sandbox, shareDir = share, versionables = Paths(main), acceptScmPrefs = prefs })
                    .Run(new NullProgressMonitor()));
                Assert.Equal("bob\n", File.ReadAllText(main));
                Assert.False(cache.GetSandboxItemSyncInfo(main).Incoming);
                Assert.False(Dirty(sandbox, util));

                // util.c changed on both sides: the accept leaves a conflict, resolved by keeping the local content
                new AcceptVersionablesOperation(new AcceptParameters { sandbox = sandbox, shareDir = share, versionables = Paths(util), acceptScmPrefs = prefs })
                    .Run(new NullProgressMonitor());
                Assert.True(cache.GetSandboxItemSyncInfo(util).Conflict);
                // RESOLVE_MINE keeps the local text and clears the conflict.
                new ResolveVersionableOperation(sandbox, util, FilesystemClient.RESOLVE_MINE).Run(new NullProgressMonitor());
                Assert.Equal("alice util\n", File.ReadAllText(util));
                Assert.False(cache.GetSandboxItemSyncInfo(util).Conflict);
            }
        }

        [Fact]
        public void CreatesAWorkspaceFromAPickedStreamAndLoadsIt()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                // Only the login and daemon setting are used from Sandbox; its folder is not.
                FilesystemTests.Sandbox(standIn, out repository);
                string folder = Path.Combine(Path.GetTempPath(), "sandbox-" + System.Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);

                // Single fails unless exactly one picker item is named "Main Stream".
                BasicWorkspaceDetails stream = new WorkspaceStreamPickerDataContext(repository, false, true, false).GetItems(new NullProgressMonitor()).Single(s => s.Name == "Main Stream");
                // Create makes a workspace named "Alice Feature" from that stream, and its item id
                // is what gets loaded.
                string created = new NewRepositoryWorkspaceWizardController(null).Create(repository, stream.ItemId, "Alice Feature", new NullProgressMonitor()).Workspace.ItemId;
                // LOAD_NEW loads the new workspace into the empty folder and makes it current,
                // bringing in files from both src and ui.
                new LoadWizardData(null, repository, created, null, folder, LoadWizardData.LoadRepoOption.LOAD_NEW).Load(new NullProgressMonitor());
                Assert.Equal(folder, SyncCache.Instance.GetCopyFileArea());
                Assert.True(File.Exists(Path.Combine(folder, "src", "main.c")) && File.Exists(Path.Combine(folder, "ui", "window.c")));
            }
        }

        [Fact]
        public void SharesAFolderIntoANewComponentAndDisconnectsIt()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = FilesystemTests.Sandbox(standIn, out repository);
                string docs = Path.Combine(sandbox, "docs"), readme = Path.Combine(docs, "readme.txt");
                Directory.CreateDirectory(docs);
                File.WriteAllText(readme, "read me\n");
                // Shares docs into a new component, Docs2, in Alice's workspace, with no ignore
                // patterns.
                ShareArguments share = new ShareArguments
                {
                    Sandbox = sandbox, ShareRoots = Paths(docs),
                    Output = new ShareWizardOutput { Repository = repository, WorkspaceItemId = ALICE_WORKSPACE, NewComponentName = "Docs2", IgnorePatterns = new List<Pattern>() }
                };

                bool componentCreated, workspaceCreated;
                com.ibm.team.scm.common.WorkspaceWorkingCopy workspace;
                // Only ComponentCreated on the returned result is checked; the out values are not.
                Assert.True(ShareDisconnectUtility.Share(share, out componentCreated, out workspaceCreated, out workspace, new NullProgressMonitor()).ComponentCreated);
                // After the share readme.txt is shared, checked in and outgoing.
                Assert.True(FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, readme, new NullProgressMonitor()).Shared && !Dirty(sandbox, readme));
                Assert.True(SandboxInformatonCache.DefaultInstance.GetSandboxItemSyncInfo(readme).Outgoing);

                // Disconnect unshares the folder but leaves its files on disk.
                ShareDisconnectUtility.Disconnect(new DisconnectArguments { Sandbox = sandbox, ShareRoots = Paths(docs) }, new NullProgressMonitor());
                Assert.False(FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, readme, new NullProgressMonitor()).Shared);
                Assert.True(File.Exists(readme));
            }
        }

        [Fact]
        public void AcceptsChangeSetArtifactsAfterCheckingInThePendingChanges()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = FilesystemTests.Sandbox(standIn, out repository);
                string main = Path.Combine(sandbox, "src", "main.c"), added = Path.Combine(sandbox, "src", "new.c");
                // new.c is a pending local change when the accept runs.
                File.WriteAllText(added, "new\n");
                new FilesystemTests().BobDelivers(repository, "bob\n");
                IncomingFileSyncInformation[] incoming;
                // Bob's change set arrives as incoming data for main.c.
                SyncCache.Instance.GetChangesetDataForIncomingFiles(new[] { main }, new[] { "_FileMain0000000000000001" }, out incoming, new NullProgressMonitor());
                // Each incoming entry is wrapped in the workspace, component and change-set
                // artifact chain that the accept operation takes.
                List<ChangeSetArtifact> changeSets = incoming.Select(i => new ChangeSetArtifact(new ComponentArtifact(new WorkspaceArtifact(sandbox, i.wkspSyncDTO), i.compSyncDTO),
                    i.changeSetSyncDTO, ArtifactStatus.NEW)).ToList();

                // Only change sets are accepted; the workspace, component and baseline lists are
                // empty.
                WorkspaceUpdateByAcceptOperation accept = new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), new List<BaselineArtifact>(), changeSets);
                // CONTINUE answers the pending-changes question in advance, so new.c is checked in
                // during the run, as its clean state afterwards shows.
                accept.PendingChangesDilemma.Instruction.pendingChangesInstruction = PendingChangesInstruction.CONTINUE;
                Assert.True(accept.Run(new NullProgressMonitor()));
                Assert.Equal("bob\n", File.ReadAllText(main));
                Assert.False(Dirty(sandbox, added));
            }
        }
    }
}
