/*
 * Registers the context-menu contributions that the shell explorer shows for change sets,
 * resources, files, symbolic links, workspaces, components, baselines, file items and sandboxes,
 * then sets the compare-tool options from the saved shell preferences. The first read of
 * DefaultInstance builds the single instance and runs Initialize under a lock. Initialize fills
 * the shared MenuContributionRegistry.INSTANCE and then passes the current external compare tool
 * to SetCompareEditor, which writes the static OpenCompareEditor.Options. Several selection types
 * get more than one contribution, and WorkspaceWrapper and ComponentWrapper each collect
 * contributions from several groups.
 */
using com.ibm.team.explorer.scm.commands;
using com.ibm.team.explorer.scm.contextmenus.component;
using com.ibm.team.explorer.scm.contextmenus.sandbox;
using com.ibm.team.explorer.scm.contextmenus.stream;
using com.ibm.team.explorer.scm.contextmenus.workspace;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.menucontributions;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.menucontributions;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.menucontributions;
using com.ibm.team.scm.ui.historyview.standalone;
using com.ibm.team.scm.ui.menucontributions;

namespace com.ibm.team.explorer.scm
{
    public sealed class SccWinExplorerInit
    {
        /// <summary>
        /// Guards both the null check and the Initialize call, so two threads reading
        /// DefaultInstance for the first time cannot create two instances or register the
        /// contributions twice.
        /// </summary>
        private static object lockInstance = new object();
        /// <summary>
        /// Null until DefaultInstance is first read; after that it holds the one instance, whose
        /// Initialize has already run.
        /// </summary>
        private static SccWinExplorerInit instance;

        /// <summary>
        /// Creates the singleton on first access. Initialize runs inside the lock, so a second
        /// thread that reads this property in the meantime blocks until registration and compare
        /// setup are finished, rather than seeing a half-filled registry.
        /// </summary>
        public static SccWinExplorerInit DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SccWinExplorerInit();
                        instance.Initialize();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Adds each contribution to the shared registry, keyed by the selection type it applies
        /// to, and then loads the compare preferences. It is private and called only from
        /// DefaultInstance, so it runs once for the single instance.
        /// </summary>
        private void Initialize()
        {
            MenuContributionRegistry registry= MenuContributionRegistry.INSTANCE;

            //Scm Menu Contributions
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new OpenChangeSetInWebMenuContribution());
            registry.AddContextMenuContribution(typeof(ResourceWrapper), new IgnoreMenuContribution());
            registry.AddContextMenuContribution(typeof(ResourceWrapper), new UnIgnoreMenuContribution());
            // Discard is given the shared FilesystemOperationContextManager.DefaultInstance rather
            // than a context of its own.
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new DiscardChangeSetMenuContribution(FilesystemOperationContextManager.DefaultInstance));
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new CopyUrlTextChangeSetMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new EditChangeSetCommentMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new ReverseChangeSetMenuContribution());

            registry.AddContextMenuContribution(typeof(FileItemWrapper), new LockResourcesMenuContribution());
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new UnlockResourcesMenuContribution());
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new WinExplorerOpenLocalMenuContribution());
            // The history contributions here and below, for files, workspaces and components, are
            // all given the same HistoryWindowManager.Instance.
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new FileHistoryMenuContribution(HistoryWindowManager.Instance));

            // The flow-target replace contribution is registered for WorkspaceWrapper here and
            // again for ComponentWrapper below, as separate instances.
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new ReplaceInFlowTargetMenuContribution());

            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new OperationHistoryMenuContribution(HistoryWindowManager.Instance));
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new ComponentReplaceWithMenuContribution());
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new ReplaceInFlowTargetMenuContribution());
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new GraphicalBaselineMenuContribution());
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new OperationHistoryMenuContribution(HistoryWindowManager.Instance));

            // Symbolic links get the local-open contribution that files get, but not the
            // remote-open one that is registered next for FileItemWrapper.
            registry.AddContextMenuContribution(typeof(SymbolicLinkItemWrapper), new WinExplorerOpenLocalMenuContribution());
            registry.AddContextMenuContribution(typeof(FileItemWrapper), new WinExplorerOpenRemoteMenuContribution());
            registry.AddContextMenuContribution(typeof(ChangeSetWrapper), new OslcChangeSetMenuContribution());
            registry.AddContextMenuContribution(typeof(BaselineWrapper), new BaselinePropertiesMenuContribution());

            //Filesystem Menu Contributions
            registry.AddContextMenuContribution(typeof(FileItem), new SccMenuContribution());

            // Sandbox
            registry.AddContextMenuContribution(typeof(SandboxWorkingCopy), new SandboxWinExplorerContextMenu());

            // Stream
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new StreamWinExplorerContextMenu());

            // Workspace
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new WorkspaceWinExplorerContextMenu());

            // Component
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new ComponentWinExplorerContextMenu());

            // Load
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new SimpleReloadMenuContribution(FilesystemWinExplorerCommands.ReloadWorkspace));
            // Workspace and component load entries are both driven by the same LoadWorkspace
            // command; only the registered selection type differs.
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new SimpleLoadMenuContribution(FilesystemWinExplorerCommands.LoadWorkspace));

            registry.AddContextMenuContribution(typeof(ComponentWrapper), new SimpleLoadMenuContribution(FilesystemWinExplorerCommands.LoadWorkspace));

            // Unload
            registry.AddContextMenuContribution(typeof(WorkspaceWrapper), new SimpleUnloadMenuContribution(FilesystemWinExplorerCommands.UnloadWorkspaceComponent));
            // Unload for components reuses the same command that is used for workspaces above.
            registry.AddContextMenuContribution(typeof(ComponentWrapper), new SimpleUnloadMenuContribution(FilesystemWinExplorerCommands.UnloadWorkspaceComponent));

            registry.AddContextMenuContribution(typeof(ComponentWrapper), new ComponentHistoryMenuContribution(HistoryWindowManager.Instance));

            // Compare preferences
            ShellPreferences shellPreferences = RTCShellPreferencesManager.DefaultInstance.GetShellPreferences();
            // Uses the tool currently selected in the preferences together with the configuration
            // that holds it. Any later call to the public SetCompareEditor replaces these options.
            SetCompareEditor(shellPreferences.ExternalCompareToolPreferences.CurrentTool, shellPreferences.ExternalCompareToolPreferences);
        }

        /// <summary>
        /// Builds a new WinExplorerCompareOptions from the tool's executables and argument strings
        /// for two-way, three-way and auto compare, together with the configuration's editor and
        /// auto filters. It assigns the result to the static OpenCompareEditor.Options, replacing
        /// the whole previous object. Both arguments are dereferenced property by property, so a
        /// null for either one throws NullReferenceException.
        /// </summary>
        public void SetCompareEditor(com.ibm.team.foundation.core.preferences.IExternalCompareTool externalCompareTool,
                com.ibm.team.foundation.core.preferences.IExternalCompareConfiguration configuration)
        {
            OpenCompareEditor.Options = new WinExplorerCompareOptions
            {
                DisplayName = externalCompareTool.DisplayName,
                Name = externalCompareTool.Name,
                SupportsCompare = externalCompareTool.SupportsCompare,
                SupportsThreeWayCompare = externalCompareTool.SupportsThreeWayCompare,
                ThreeWayArguments = externalCompareTool.ThreeWayArguments,
                ThreeWayExecutable = externalCompareTool.ThreeWayExecutable,
                TwoWayExecutable = externalCompareTool.TwoWayExecutable,
                TwoWayLocalArguments = externalCompareTool.TwoWayLocalArguments,
                TwoWayRemoteArguments = externalCompareTool.TwoWayRemoteArguments,
                SupportsAuto = externalCompareTool.SupportsAuto,
                AutoExecutable = externalCompareTool.AutoExecutable,
                AutoArguments = externalCompareTool.AutoArguments,

                UseExternalEditor = configuration.UseExternalEditor,
                ExternalEditorFilterInstruction = configuration.ExternalEditorFilterInstruction,
                ExternalEditorFilter = configuration.ExternalEditorFilter,
                UseExternalAuto = configuration.UseExternalAuto,
                ExternalAutoFilterInstruction = configuration.ExternalAutoFilterInstruction,
                ExternalAutoFilter = configuration.ExternalAutoFilter,
                CompareProperties = configuration.CompareProperties,
            };
        }
    }
}
