/*
 * Exercises FilesystemClient, SyncCache and SandboxUtil against a StandIn server, each test on its
 * own temporary sandbox. Sandbox logs Alice in, points the daemon URL setting at the server, loads
 * her workspace into a fresh folder and makes that folder SyncCache's current copy file area. The
 * tests then write files directly and read their state back through the client and SyncCache,
 * covering loading, local change detection, history and conflict resolution. BobDelivers puts a
 * change on the stream from a second workspace, so that Alice's later Accept finds an incoming
 * change. SyncCache.Instance and FilesystemClient.DefaultInstance are shared instances, so each
 * test calls Sandbox before querying them.
 */
using System;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using Xunit;

namespace com.ibm.team.tests
{
    /// <summary>FilesystemClient, SyncCache and SandboxUtil against the stand-in's daemon part, on a temporary sandbox.</summary>
    public class FilesystemTests
    {
        /// <summary>
        /// Item ids the tests expect the StandIn server to hold: the two workspaces, the stream,
        /// the Core component and main.c.
        /// </summary>
        private const string ALICE_WORKSPACE = "_WorkspaceAlice0000000001";
        private const string BOB_WORKSPACE = "_WorkspaceBob000000000001";
        private const string STREAM = "_StreamMain00000000000001";
        private const string CORE = "_CompCore0000000000000001";
        private const string MAIN = "_FileMain0000000000000001";

        /// <summary>
        /// The shared default client, the same instance Sandbox uses.
        /// </summary>
        private readonly FilesystemClient client = FilesystemClient.DefaultInstance;

        /// <summary>Alice's workspace loaded into a new folder, the daemon setting pointed at the stand-in, the sandbox made current.</summary>
        internal static string Sandbox(StandIn standIn, out ITeamRepository repository)
        {
            // The daemon URL is the server URL with every "/jazz/" cut to "/", so a URL ending in
            // /jazz/ ends in / instead; the setting must be in place before Load below runs.
            Environment.SetEnvironmentVariable(FilesystemClient.DAEMON_URL_SETTING, standIn.Server.Url.Replace("/jazz/", "/"));
            repository = standIn.LoggedIn("alice");
            // A GUID in N format (32 hex digits, no dashes) gives each sandbox its own folder, so
            // tests never share files on disk.
            string sandbox = Path.Combine(Path.GetTempPath(), "sandbox-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sandbox);
            // Only the Core component is loaded.
            FilesystemClient.DefaultInstance.Load(repository, sandbox, ALICE_WORKSPACE, new[] { CORE }, new NullProgressMonitor());
            // Queries that take no sandbox argument, such as GetUnresolvedFiles and
            // GetCopyFileArea, work on this current area.
            SyncCache.Instance.SetCurrentCopyFileArea(sandbox, new NullProgressMonitor());
            return sandbox;
        }

        /// <summary>Bob, in a sandbox of his own, brings his workspace up to date, changes main.c and delivers it to the stream.</summary>
        internal void BobDelivers(ITeamRepository repository, string content)
        {
            // Bob gets a separate folder, so his edits never touch Alice's files.
            string sandbox = Path.Combine(Path.GetTempPath(), "sandbox-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sandbox);
            client.Load(repository, sandbox, BOB_WORKSPACE, new[] { CORE }, new NullProgressMonitor());
            // Accepting first puts Bob's change on top of what the stream already holds, such as
            // its change to util.c.
            client.Accept(sandbox, BOB_WORKSPACE, CORE, null, new NullProgressMonitor());
            File.WriteAllText(Path.Combine(sandbox, "src", "main.c"), content);
            // Only MAIN is named, so only main.c goes into the change set commented "Bob's main".
            client.CheckInVersionables(sandbox, null, BOB_WORKSPACE, CORE, null, "Bob's main", new[] { MAIN }, null, null, new NullProgressMonitor());
            // Deliver puts the change set on the stream, where Alice's next Accept sees it as
            // incoming.
            client.Deliver(sandbox, BOB_WORKSPACE, CORE, null, new NullProgressMonitor());
        }

        [Fact]
        public void LoadsAWorkspaceIntoASandbox()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = Sandbox(standIn, out repository);
                string main = Path.Combine(sandbox, "src", "main.c");

                Assert.True(SandboxUtil.IsAnExistingSandbox(sandbox));
                // GetCopyFileArea maps a file back to its sandbox root, while GetShareRoot gives
                // the shared folder, here src.
                Assert.Equal(sandbox, client.GetCopyFileArea(main));
                Assert.Equal(Path.Combine(sandbox, "src"), SandboxUtil.GetShareRoot(main));
                Assert.Equal("int main() { return parse(); }\n", File.ReadAllText(main));
                ResourcePropertiesDTO properties = client.GetResourceProperties(sandbox, main, new NullProgressMonitor());
                // A freshly loaded file is shared and not dirty.
                Assert.True(properties.Shared && !properties.Dirty);
                // Expected in order: main.c's item id, the component name, the workspace the share
                // belongs to, and the file's path in the component with a leading slash.
                Assert.Equal(new[] { "_FileMain0000000000000001", "Core", ALICE_WORKSPACE, "/src/main.c" },
                    new[] { properties.ItemId, properties.Share.ComponentName, properties.Share.ContextItemId, properties.RemotePath });
                // The share holds only a repository id; GetRepositoryUrl maps it back to the URI
                // the repository logged in with.
                Assert.Equal(repository.ConnectionInfo.RepositoryURI, client.GetRepositoryUrl(properties.Share.RepositoryId));

                // outside every sandbox: no copy file area, and it cannot be made current
                string outside = Path.GetTempPath();
                Assert.Null(client.GetCopyFileArea(outside));
                Assert.Null(SandboxUtil.GetShareRoot(outside));
                Assert.Throws<ResourceNotFoundException>(() => SyncCache.Instance.SetCurrentCopyFileArea(outside, new NullProgressMonitor()));
            }
        }

        [Fact]
        public void FindsLocalChanges()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = Sandbox(standIn, out repository);
                string main = Path.Combine(sandbox, "src", "main.c");
                string added = Path.Combine(sandbox, "src", "new.c");
                string ignored = Path.Combine(sandbox, "src", "build.log");
                // Three local edits: a change to a shared file, a new file, and a file about to be
                // ignored.
                File.WriteAllText(main, "changed\n");
                File.WriteAllText(added, "new\n");
                File.WriteAllText(ignored, "log\n");
                // Ignoring build.log writes an entry into src/.jazzignore, which is why that file
                // appears among the unresolved files below.
                client.IgnoreResources(sandbox, new[] { ignored }, true, new NullProgressMonitor());

                Assert.True(client.GetResourceProperties(sandbox, main, new NullProgressMonitor()).Dirty);
                // A local change maps to the versionable id of the file it changes.
                Assert.Equal(new[] { "_FileMain0000000000000001" }, SyncCache.Instance.GetTargetVersionableIdsForLocalChange(main, new NullProgressMonitor()));
                SyncInfo newFile = SyncCache.Instance.GetSyncInfo(added, new NullProgressMonitor());
                // A new file is unresolved and an addition, but not yet shared.
                Assert.True(newFile.Unresolved && newFile.Addition && !newFile.Shared);
                Assert.True(SyncCache.Instance.GetSyncInfo(ignored, new NullProgressMonitor()).Ignored);
                // Each path loses the sandbox prefix plus one separator, gets forward slashes and
                // is sorted, so the check holds on any OS and in any order; build.log is absent
                // because it is ignored.
                Assert.Equal(new[] { "src/.jazzignore", "src/main.c", "src/new.c" },
                    SyncCache.Instance.GetUnresolvedFiles(new NullProgressMonitor()).Select(u => u.path.Substring(sandbox.Length + 1).Replace('\\', '/')).OrderBy(p => p).ToArray());
            }
        }

        [Fact]
        public void ReadsTheHistoryAndFindsNoRemoteItemForAFileNotShared()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = Sandbox(standIn, out repository);
                // The history lists the comments in this order, with the import last.
                Assert.Equal(new[] { "Fix the parser", "Initial import" },
                    client.GetFileHistory(repository, sandbox, Path.Combine(sandbox, "src", "main.c"), new NullProgressMonitor()).Select(c => c.Comment).ToArray());

                string added = Path.Combine(sandbox, "src", "new.c");
                File.WriteAllText(added, "new\n");
                // new.c has no remote item, so GetRemoteItemInfo throws ResourceNotFoundException,
                // even though GetResourceProperties still gives it a remote path.
                Assert.Throws<ResourceNotFoundException>(() => client.GetRemoteItemInfo(repository, added, sandbox, ALICE_WORKSPACE, STREAM, repository.ConnectionInfo.RepositoryURI, CORE,
                    PathUtil.GetResourcePath(client.GetResourceProperties(sandbox, added, new NullProgressMonitor()).RemotePath), new NullProgressMonitor()));
            }
        }

        [Fact]
        public void ResolvesConflictsWithProposedAndMine()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = Sandbox(standIn, out repository);
                string main = Path.Combine(sandbox, "src", "main.c");
                string util = Path.Combine(sandbox, "src", "util.c");
                // Alice's edits are made before Bob delivers and stay unchecked-in, so both files
                // end up changed on both sides.
                File.WriteAllText(main, "alice\n");
                File.WriteAllText(util, "alice util\n");
                BobDelivers(repository, "bob\n");

                // main.c (Bob's change) and util.c (the stream's "Test the utilities") change on both sides
                client.Accept(sandbox, ALICE_WORKSPACE, CORE, null, new NullProgressMonitor());
                Assert.True(SyncCache.Instance.GetSyncInfo(main, new NullProgressMonitor()).Conflict);
                Assert.True(SyncCache.Instance.GetSyncInfo(util, new NullProgressMonitor()).Conflict);

                // RESOLVE_PROPOSED takes the incoming content, here Bob's, while RESOLVE_MINE
                // keeps Alice's local content, as the file reads below show.
                client.Resolve(sandbox, new[] { main }, FilesystemClient.RESOLVE_PROPOSED, new NullProgressMonitor());
                client.Resolve(sandbox, new[] { util }, FilesystemClient.RESOLVE_MINE, new NullProgressMonitor());
                Assert.Equal("bob\n", File.ReadAllText(main));
                Assert.Equal("alice util\n", File.ReadAllText(util));
                // Resolving clears the conflict flag.
                Assert.False(SyncCache.Instance.GetSyncInfo(util, new NullProgressMonitor()).Conflict);
            }
        }
    }
}
