using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.ibm.team.explorer.initializer;
using com.ibm.team.explorer.scm;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.wizards.createworkarea;
using com.ibm.team.scm.client;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.explorer.client;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.util;
using Xunit;

namespace com.ibm.team.tests
{
    /// <summary>
    /// The start (023, which brings up 007 and 020) and what the file context menu is built from: FileItems made as
    /// the shell bridge makes them, and the providers' predicates. Mono has no WPF: the menu items (WPF MenuItems)
    /// can't be made here, so a provider's predicates are called with the Memoizer its GetContributions hands its
    /// items, and the test is a host without a display, which hands in the hidden client UI provider.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Namespace prefix of the menu provider types, which are found by name.
        /// </summary>
        internal const string MENUS = "com.ibm.team.explorer.scm.menucontributions.";

        [Fact]
        public void TheStartRegistersTheFileMenusWhosePredicatesFollowTheSandboxState()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = FilesystemTests.Sandbox(standIn, out repository);
                string main = Path.Combine(sandbox, "src", "main.c");
                // One change is checked in and a second is left local, so the file is both
                // outgoing and unresolved.
                File.AppendAllText(main, "// first\n");
                FilesystemClient.DefaultInstance.CheckInVersionables(sandbox, null, "_WorkspaceAlice0000000001", "_CompCore0000000000000001", null, "First",
                    null, new[] { main }, null, new NullProgressMonitor());
                File.AppendAllText(main, "// second\n");
                // A new file that was never checked in is unresolved but not shared.
                File.WriteAllText(Path.Combine(sandbox, "src", "new.c"), "new\n");
                // The sync state must be refreshed before the FileItems are made, since they read
                // it when built.
                FilesystemSandboxUtil.RefreshSandboxChanges(sandbox, new NullProgressMonitor());

                // the FileItems the shell bridge makes carry the state the predicates read
                List<FileItem> changed = new List<FileItem> { new FileItem(main) };
                FileItem added = new FileItem(Path.Combine(sandbox, "src", "new.c"));
                // The temporary folder lies outside every sandbox: not shared, and with an empty
                // repository URL.
                List<FileItem> outside = new List<FileItem> { new FileItem(Path.GetTempPath()) };
                Assert.True(changed[0].SyncInfo.Shared && changed[0].SyncInfo.Unresolved && changed[0].SyncInfo.Outgoing);
                Assert.Equal(repository.ConnectionInfo.RepositoryURI, changed[0].RepositoryURL);
                Assert.True(added.SyncInfo.Unresolved && !added.SyncInfo.Shared);
                Assert.True(!outside[0].SyncInfo.Shared && outside[0].RepositoryURL == string.Empty);

                // a handler's background work first finds the sandbox and share of the selection (PreOp); outside every sandbox it names the path
                SCMDelegateOutParms found = ScmWinExplorerUtils.PreOp(new SCMDelegateInParms(changed, null), new NullProgressMonitor());
                // Sharedir is the shared folder holding the file, here src.
                Assert.Equal(new[] { sandbox, Path.Combine(sandbox, "src") }, new[] { found.Sandbox, found.Sharedir });
                // The failure's message must name the path.
                Assert.Contains(outside[0].Path, Assert.ThrowsAny<Exception>(() => ScmWinExplorerUtils.PreOp(new SCMDelegateInParms(outside, null), new NullProgressMonitor())).Message);

                // Check In, Undo and Show History for the changed file; only Set Sandbox for the folder outside
                Assert.True(Enabled("CheckinUndoMenuProvider", "CanShowCheckin", changed) && Enabled("CheckinUndoMenuProvider", "CanShowUndo", changed)
                    && Enabled("HistoryMenuProvider", "CanShowHistory", changed));
                Assert.False(Enabled("SandboxMenuProvider", "CanShowSetSandbox", changed));
                // Of the sandbox predicates, only Set Sandbox holds outside a sandbox.
                Assert.Equal(new[] { "CanShowSetSandbox" }, new[] { "CanShowSetSandbox", "CanShowRefreshSandbox", "CanShowUnsetSandbox", "CanShowRepairSandbox" }
                    .Where(p => Enabled("SandboxMenuProvider", p, outside)));
                Assert.False(Enabled("CheckinUndoMenuProvider", "CanShowCheckin", outside) || Enabled("CheckinUndoMenuProvider", "CanShowUndo", outside)
                    || Enabled("HistoryMenuProvider", "CanShowHistory", outside));

                // the start, as Explorer makes it, registers the FileItem menus of 007 and 020; with IsBasicMode in the preference file
                // it runs in basic mode, where SccMenuContribution takes the basic list
                string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IBM", "RTC", RTCShellPreferencesManager.PREFERENCES_FILE);
                // This is the ApplicationData folder, which resolves under the temporary folder
                // StandIn's static constructor set, so the user's own preferences are untouched.
                Directory.CreateDirectory(Path.GetDirectoryName(prefs));
                File.WriteAllText(prefs, "<shellPreferences><shellMode id='shellMode'><value key='IsBasicMode'>True</value></shellMode></shellPreferences>");
                string started = InDomain("Start");
                // Removed at once so that later starts run in full mode.
                File.Delete(prefs);
                Assert.Equal("SccMenuContribution,ScmWorkItemMenuConribution in basic mode, basic list", started);
            }
        }

        [Fact]
        public void TheWizardCreatesAWorkAreaWorkItemsAreAssociatedWithTheCurrentChangeSetAndItIsDelivered()
        {
            using (StandIn standIn = new StandIn())
            {
                ITeamRepository repository;
                string sandbox = FilesystemTests.Sandbox(standIn, out repository);

                // the create-work-area wizard's Finish: a workspace from the stream (the URL of a connect file that names the repository first),
                // loaded into the folder
                string workArea = Path.Combine(Path.GetTempPath(), "workarea-" + Guid.NewGuid().ToString("N"));
                // The connect file sits beside the work area, not inside it.
                Directory.CreateDirectory(workArea);
                string connect = workArea + ".xml";
                // The repository element comes first, and the stream URL is the repository URI
                // followed by the stream's item path.
                File.WriteAllText(connect, "<connect><repository url='" + repository.ConnectionInfo.RepositoryURI + "'/><stream url='"
                    + repository.ConnectionInfo.RepositoryURI + "resource/itemOid/com.ibm.team.scm.Workspace/_StreamMain00000000000001'/></connect>");
                BasicModeAcceptTeamInviteWizardData data = new BasicModeAcceptTeamInviteWizardData { Repository = repository, WorkAreaString = workArea, RepositoryWorkspaceRuleFile = connect };
                string workspace = data.CreateAndLoadWorkArea(new NullProgressMonitor());
                Assert.True(File.Exists(Path.Combine(workArea, "src", "main.c")) && File.Exists(Path.Combine(workArea, "ui", "window.c")));
                // The id returned is a new workspace, not the stream it was made from.
                Assert.NotEqual("_StreamMain00000000000001", workspace);

                // Related Work Items: associate work item 1 with the current change set of a file, show it, remove it
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, new NullProgressMonitor());
                string[] main = { Path.Combine(sandbox, "src", "main.c") };
                // Before anything is checked in, the file has no current change set to link to.
                Assert.Throws<ResourceNotFoundException>(() => WorkItemLinks.Link(main, sandbox, new[] { "1" }, false, new NullProgressMonitor()));
                File.AppendAllText(main[0], "// changed\n");
                FilesystemClient.DefaultInstance.CheckInVersionables(sandbox, null, "_WorkspaceAlice0000000001", "_CompCore0000000000000001", null, "Changed",
                    null, main, null, new NullProgressMonitor());
                // false adds the link; true, below, removes it.
                WorkItemLinks.Link(main, sandbox, new[] { "1" }, false, new NullProgressMonitor());
                Assert.Equal(new[] { "1: Crash when the sandbox path holds a space" }, WorkItemLinks.Describe(main, sandbox, new NullProgressMonitor()));
                WorkItemLinks.Link(main, sandbox, new[] { "1" }, true, new NullProgressMonitor());
                Assert.Empty(WorkItemLinks.Describe(main, sandbox, new NullProgressMonitor()));

                // Deliver, as 020's menu calls it, once the stream's incoming change set is accepted
                FilesystemClient.DefaultInstance.Accept(sandbox, "_WorkspaceAlice0000000001", "_CompCore0000000000000001", null, new NullProgressMonitor());
                DeliverAndAssociateWorkItem.DeliverWithProgress(sandbox, main);
                // Newest first, so index 0 is the change set just delivered.
                Assert.Equal("Changed", ScmClient.DefaultInstance.GetComponentHistory(repository, "_StreamMain00000000000001", "_CompCore0000000000000001",
                    new NullProgressMonitor()).ChangeSets[0].Comment);
            }
        }

        /// <summary>
        /// Runs the work (a method of Explorer) in an application domain of its own, whose singletons, event handlers and
        /// background work end with it. The work is found by name there: this domain neither compiles it nor loads the
        /// menu item types it names, which Mono, lacking WPF, can't load.
        /// </summary>
        internal static string InDomain(string work)
        {
            // Same setup as this domain, so the new one finds the test assembly and its data
            // folder.
            AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // Set before DoCallBack: Run and StandIn's static constructor both read it there.
                domain.SetData("work", work);
                domain.DoCallBack(Run);
                // Null when the work sets no result.
                return (string) domain.GetData("result");
            }
            finally
            {
                // Unloaded even when the work fails, so its singletons, handlers and background
                // work end here.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>A failure of the work is its result (an assertion's exception can't cross the domains under Mono).</summary>
        private static void Run()
        {
            try
            {
                // Reflection wraps the work's exception in TargetInvocationException; only the
                // inner one is the work's.
                typeof(StartTests).Assembly.GetType("com.ibm.team.tests.Explorer").GetMethod((string) AppDomain.CurrentDomain.GetData("work"), BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                // Sent as text, since only the string crosses the domains.
                AppDomain.CurrentDomain.SetData("result", e.InnerException.ToString());
            }
        }

        /// <summary>The provider's predicate, with the Memoizer over the items that its GetContributions hands its menu items.</summary>
        private static bool Enabled(string provider, string predicate, List<FileItem> items)
        {
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            // nonPublic true allows a private constructor; throwOnError true makes a misspelt
            // provider fail loudly.
            object instance = Activator.CreateInstance(typeof(FileItem).Assembly.GetType(MENUS + provider, true), true);
            // Every Memoizer field is filled, since GetContributions, which would fill them, isn't
            // run.
            foreach (FieldInfo field in instance.GetType().GetFields(any).Where(f => f.FieldType == typeof(Memoizer)))
            {
                field.SetValue(instance, new Memoizer(items));
            }
            return (bool) instance.GetType().GetMethod(predicate, any).Invoke(instance, new object[] { items });
        }
    }

    /// <summary>The start as Explorer makes it, in an application domain of its own.</summary>
    internal static partial class Explorer
    {
        /// <summary>
        /// Mono is recognised by its Mono.Runtime type.
        /// </summary>
        private static readonly bool Mono = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// Starts the program as a host without a display, names the FileItem contributions and the mode, and makes the
        /// file menu of a folder: where WPF runs the menu is made; under Mono its first item stops it, and the stack
        /// tells which provider list it was.
        /// </summary>
        private static void Start()
        {
            Initialize();
            IList<MenuContribution> contributions = MenuContributionRegistry.INSTANCE.GetContextMenuContributions(typeof(FileItem));
            // The failure is recorded rather than thrown, because under Mono it is the expected
            // outcome.
            Exception stopped = Record.Exception(() => contributions[0].CreateMenuItems(Selection.Create(null, new[] { new FileItem(Path.GetTempPath()) }), null));
            // under Mono what stops it is the menu item type, a WPF MenuItem, whose assembly is missing
            bool basic = Mono ? stopped is TypeLoadException && stopped.Message.Contains("ExplorerMenuItem") && stopped.StackTrace.Contains("CreateBasicModeMenuItems")
                && Record.Exception(() => typeof(FileItem).Assembly.GetType(typeof(FileItem).Namespace + ".ExplorerMenuItem", true)).Message.Contains("PresentationFramework")
                : stopped == null;
            // For example "A,B in basic mode, basic list": the contribution type names, the mode,
            // then the list or the exception that stopped it.
            AppDomain.CurrentDomain.SetData("result", string.Join(",", contributions.Select(c => c.GetType().Name))
                + (ClientEnvironment.ModeOfOperation == ModeOfOperation.Basic ? " in basic mode" : " in full mode") + (basic ? ", basic list" : ", " + stopped));
        }

        /// <summary>Starts the program as Explorer does, as a host without a display.</summary>
        private static void Initialize()
        {
            if (Mono)
            {
                // Mono lacks WPF: a first failed load of the menu item types lets it load the contributions that name them
                Assert.ThrowsAny<TypeLoadException>(() => Activator.CreateInstance(typeof(FileItem).Assembly.GetType(StartTests.MENUS + "CheckinUndoMenuProvider"), true));
            }
            UIEnvironmentInitializer explorer = UIEnvironmentInitializer.Instance;
            ClientUIEnvironment.CurrentClientUIProvider = new HiddenClientUIProvider();
            new PackageInitializer().Initialize();
        }
    }
}
