/*
 * Sets up the source control side of the explorer once, on first access to DefaultInstance. It
 * installs client-wide helpers and option providers, then subscribes to mode, policy,
 * compare-editor, sandbox and sync events. A background operation restores the most recently used
 * sandbox when sandbox tracking is on. Mode changes run under the same lock used for creation:
 * they rebuild check-in options, switch the auto-checkin and sync-notification subscriptions
 * between GUI and headless, and refresh the current sandbox's changes. Check-in options are
 * rebuilt from preferences on each policy change, on each sandbox connection, and on each mode
 * change.
 */
namespace com.ibm.team.explorer.scm
{
    using System;
    using System.Diagnostics;
    using com.ibm.team.explorer.scm.helper;
    using com.ibm.team.explorer.scm.handlers;
    using com.ibm.team.explorer.scm.resources;
    using com.ibm.team.explorer.scm.ui.handlers;
    using com.ibm.team.explorer.scm.util;
    using com.ibm.team.explorer.scm.events;
    using com.ibm.team.foundation.core.explorer;
    using com.ibm.team.foundation.core.explorer.events;
    using com.ibm.team.foundation.core.explorer.preferences;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.tracing;
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.foundation.ui.client;
    using System.Globalization;
    using System.Windows;

    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.foundation.core.client;
    using com.ibm.team.foundation.ui.explorer.threading;
    
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.filesystem.common;
    using com.ibm.team.scm.client;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.ui;
    using com.ibm.team.scm.ui.util;
    using com.ibm.team.foundation.ui;

    using com.ibm.team.scm.ui.events;
    using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
    using com.ibm.team.scm.ui.wizards;
    using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.ui;
    using System.Threading;
    using com.ibm.team.filesystem.ui.sandboxexplorer;
    using com.ibm.team.explorer.scm.ui;
    using com.ibm.team.filesystem.client.registry;
    using com.ibm.team.repository.common;
    using com.ibm.team.explorer.scm.history;
    using com.ibm.team.filesystem.common.events;
    using com.ibm.team.foundation.core.data;

    /// <summary>
    /// Hooks are attached only when DefaultInstance calls Initialize; the public constructor itself
    /// does nothing.
    /// </summary>
    public sealed class ScmInitializer
    {
        /// <summary>
        /// Object to lock the check for instantiation.
        /// </summary>
        private static object lockInstance = new Object();

        /// <summary>
        /// Do not instantiate or overwrite this object after the bootstrap code has run.
        /// </summary>
        public ScmInitializer()
        {
            // nothing to do with this instance yet. after instance created lead to initialization
        }
        /// <summary>
        /// The singleton pattern's single instance of this class.
        /// </summary>
        private static ScmInitializer instance = null;

        /// <summary>
        /// The SCM contributions object.
        /// </summary>
        private ScmWinExplorerContributions scmContributions;

        /// <summary>
        /// This implements the singleton pattern and returns the only instance of SccInitializer.
        /// Do not overwrite the instance field.
        /// </summary>
        public static ScmInitializer DefaultInstance
        {
            get
            {
                // Creation and Initialize both run inside the lock, so concurrent first callers
                // wait and Initialize runs once. DefaultInstanceModeChangeEvent takes the same
                // lock.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ScmInitializer();
                        // Initialize goes through the static field
                        // (instance.InitializeInBackground), so the field must be assigned before
                        // this call.
                        instance.Initialize();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Initializes various hooks and contributions.
        /// </summary>
        private void Initialize()
        {
            // Only the property accesses matter here; these locals are never read afterwards.
            SccWinExplorerInit initObj = SccWinExplorerInit.DefaultInstance;
            FilesystemEventMediator iFilesystemEventMediator = FilesystemEventMediator.DefaultInstance;
            // Paired with the removal in the finalizer.
            iFilesystemEventMediator.SandboxConnected += SandboxConnected; 
            // Called through the static field, which DefaultInstance has already pointed at this
            // same object.
            instance.InitializeInBackground();
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentUICulture, "Entering constructor for: {0}", this.ToString()));
            RTCTrace.Msg(TraceLevel.Info, String.Format(CultureInfo.CurrentCulture, "Running .NET FrameWork Version {0} ", System.Environment.Version));

            scmContributions = ScmWinExplorerContributions.DefaultInstance;
            DeliverFeedSynchronizer iDeliverFeedSynchronizer = DeliverFeedSynchronizer.DefaultInstance;

            // Installs the explorer-specific helper only when the current one is of another type,
            // so an existing instance of these types is kept.
            if (ScmClientUIEnvironment.CurrentFileOpenUtility is WindowsExplorerFileOpenUtility == false)
            {
                ScmClientUIEnvironment.CurrentFileOpenUtility = new WindowsExplorerFileOpenUtility();
            }
            if (ScmClientUIEnvironment.CurrentClientLoadHelper is WinExplorerClientLoadHelper == false)
            {
                ScmClientUIEnvironment.CurrentClientLoadHelper = new WinExplorerClientLoadHelper();
            }
            ScmClientUIEnvironment.ScriptingMediatorProvider = new ScriptingMediatorProvider();

            ShellModeEventsMediator.DefaultInstance.ModeChangeEvent += DefaultInstanceModeChangeEvent;
            ScmWinExplorerEventsMediator.DefaultInstance.CheckinPoliciesChanged += CheckinPoliciesChanged;
            CoreWinExplorerEventsMediator.DefaultInstance.CompareEditorSet += CompareEditorSet;

            ExplorerUpdateHandler.DefaultInstance.InitializeRefreshHooks();
            // Both subscriptions are made here only in GUI mode; later switches go through
            // ReEvaluateEventSubscriptions.
            InitializeAutoCheckinHandler();
            InitializeNotificationHandler();

            OutOfSyncWorkspaceDetector iDetector = OutOfSyncWorkspaceDetector.DefaultInstance;

            FilesystemClientEnvironment.NeedHelpToNavigateToPendingChanges = true;
            FilesystemClientEnvironment.NeedHelpToNavigateToTeamArtifacts = true;

            PendingChangesFilterProvider.ContributeFilters();

            // Installs this explorer's history, version identifier and auto-lock option objects on
            // the shared ScmClient.
            ScmClient.DefaultInstance.HistoryOptions = HistoryOptions.DefaultInstance;
            ScmClient.DefaultInstance.VersionIdentifierOptions = DefaultVersionIdentifierOptions.Instance;
            ScmClient.DefaultInstance.AutoLockOptions = AutoLockOptions.DefaultInstance;
            PortsDataCache dataCache = PortsDataCache.Instance;
         
            ComponentHierarchyManager.CreateInstance();

            // Corruption and migration events each raise a clickable notification; see the two
            // SyncCache handlers below.
            SyncEventsMediator.DefaultInstance.SandboxCorruptionEvent += SyncCache_SandboxCorruptionEvent;

            //Register for Migration event
            SyncEventsMediator.DefaultInstance.SandboxMigrationEvent += SyncCache_SandboxMigrationEvent;
         }

        /// <summary>
        /// ModeChange event to change features according to mode gui / headless
        /// </summary>
        private void DefaultInstanceModeChangeEvent(object sender, ShellModeEventArgs e)
        {
            // Holding the creation lock keeps a mode change from interleaving with first-time
            // initialization or with another mode change.
            lock (lockInstance)
            {
                IProgressMonitor monitor = e.Monitor;
                try
                {
                    // The 100 work units are split 50/50 between preferences and subscriptions.
                    monitor = monitor.BeginWork(ScmWinExplorerResources.ChangingSourceControlPreferences, 100);
                    ReEvaluatePreferenceChanges(e.Mode, new SubProgressMonitor(monitor, 50));
                    ReEvaluateEventSubscriptions(e.Mode, new SubProgressMonitor(monitor, 50));
                }
                catch (Exception exc)
                {
                    // Exceptions are traced and not rethrown. If the preference step throws, the
                    // subscription step is skipped, but the monitor is still finished.
                    RTCTrace.Exception(exc);
                }
                finally
                {
                    monitor.Done();
                }
            }
        }

        /// <summary>
        /// sets the mode dependent preferences 
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="monitor"></param>
        private void ReEvaluatePreferenceChanges(ModeOfOperation mode, IProgressMonitor monitor)
        {
            // The mode argument is unused; check-in options are rebuilt the same way in either
            // mode.
            SetCheckinOptions(monitor);
        }

        /// <summary>
        /// sets the mode dependent event receivers
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="monitor"></param>
        private void ReEvaluateEventSubscriptions(ModeOfOperation mode, IProgressMonitor monitor)
        {
            // A mode other than GUI or HEADLESS leaves the subscriptions as they are but still
            // refreshes the sandbox.
            switch (mode)
            {
                case ModeOfOperation.GUI:
                    // we are in GUI mode activate GUI specific implementations
                    SetAutoCheckinHandler();
                    SetSyncNotificationEventsHandler();
                    break;
                case ModeOfOperation.HEADLESS:
                    // we are in headless mode
                    UnsetAutoCheckinHandler();
                    UnsetSyncNotificationEventsHandler();
                    break;
            }
            // Runs after the subscriptions switch, in every mode.
            RefreshSandboxChanges(monitor);
        }

        /// <summary>
        /// Refreshes changes of currently set sandbox 
        /// </summary>
        /// <param name="monitor"></param>
        private void RefreshSandboxChanges(IProgressMonitor monitor)
        {
            try
            {                              
                //insert sanbox changes from flow model
                String sandboxpath = FilesystemClient.DefaultInstance.CurrentSandbox;
                // With no current sandbox there is nothing to refresh, and BeginWork is never
                // called on the monitor.
                if (string.IsNullOrEmpty(sandboxpath))
                {
                    return;
                }

                monitor = monitor.BeginWork(ScmWinExplorerResources.RefreshingLocalAndRemoteChangesProgress, 100);
                try
                {
                    // Local changes are refreshed before remote ones, each with half of the 100
                    // units.
                    FilesystemSandboxUtil.RefreshSandboxChanges(sandboxpath, new SubProgressMonitor(monitor, 50));
                    FilesystemSandboxUtil.RefreshRemoteChanges(sandboxpath, new SubProgressMonitor(monitor, 50));
                }
                finally
                {
                    monitor.Done();
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from BeginWork, is traced and swallowed.
                RTCTrace.Exception(e);
            }
        }

        /// <summary>
        /// Compare editor has been changes
        /// </summary>
        static void CompareEditorSet(object sender, CompareEditorSetEventArgs e)
        {
            // Forwards the external compare tool and its configuration from the event to
            // SccWinExplorerInit.
            SccWinExplorerInit.DefaultInstance.SetCompareEditor(e.externalCompareTool, e.externalCompareConfiguration);
        }

        private void CheckinPoliciesChanged(object sender, EventArgs e)
        {
            // The policy event carries no monitor, so progress is discarded.
            SetCheckinOptions(new NullProgressMonitor());
        }

        private void InitializeAutoCheckinHandler()
        {
            // Subscribes only when the client already runs in GUI mode at startup.
            if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.GUI))
            {
                SetAutoCheckinHandler();
            }
        }

        private void SetAutoCheckinHandler()
        {
            AutoCheckinHandler.DefaultInstance.SubscribeToAutoCheckin();
        }

        private void UnsetAutoCheckinHandler()
        {
            AutoCheckinHandler.DefaultInstance.UnsubscribeToAutoCheckin();
        }

        private void InitializeNotificationHandler()
        {
            // Same GUI-only rule as for auto-checkin at startup.
            if (ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.GUI))
            {
                SetSyncNotificationEventsHandler();
            }
        }

        private void SetSyncNotificationEventsHandler()
        {
            SyncCacheChangsNotificationHandler.DefaultInstance.SubscribeToSyncChanges();
        }

        private void UnsetSyncNotificationEventsHandler()
        {
            SyncCacheChangsNotificationHandler.DefaultInstance.UnSubscribeToSyncChanges();
        }

        private void SetCheckinOptions(IProgressMonitor monitor)
        {
            // A new CheckInOptions re-reads the preferences, so each call picks up the current
            // settings. It is assigned before the try, so ScmClient gets the new options even if
            // applying them to the filesystem client fails.
            ScmClient.DefaultInstance.CheckinOptions = new CheckInOptions();
            try
            {
                // Put changeset check-in/check-out policies here
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                monitor = monitor.BeginWork(ScmWinExplorerResources.SETTING_CHECKIN_OPTIONS, 100);
                try
                {
                    // 20 of the 100 units are reported at once; the remaining 80 go to applying
                    // the auto-checkin flag.
                    monitor.Worked(20);
                    fsClient.SetCheckinPolicyOnAllCfas(ScmClient.DefaultInstance.CheckinOptions.AutoCheckin, new SubProgressMonitor(monitor, 80));
                }
                finally
                {
                    monitor.Done();
                }

            }
            catch (Exception e)
            {
                // Failures are logged as warnings only; the options assigned above stay in place.
                RTCTrace.Msg(TraceLevel.Warning, e.ToString());
            }
        }
        
        //Load Information in sandbox explorer Background will not have UI Dependency
        private SandboxDataProvider _instance = new SandboxDataProvider();
      
        private void SandboxConnected(object sender, SandboxEventArgs e)
        {
            // Listening and the prompt happen only when the sync cache already has a current
            // sandbox. Check-in options are reset in either case.
            if (SyncCache.Instance.CurrentSandbox != null)
            {
                FilesystemClient.DefaultInstance.EnableSandboxListening(new NullProgressMonitor());   
                // Yes is the default answer; choosing it opens the sandbox's display name as a
                // folder in the shell.
                MessageBoxResult result= MessageDialog.YesNo(ScmWinExplorerResources.New_Sandbox_Title,ScmWinExplorerResources.New_Sandbox_Message,MessageBoxResult.Yes);  
                if (result == MessageBoxResult.Yes)
                {
                    Shell32.ExploreFolder(SyncCache.Instance.CurrentSandbox.DisplayName);
                }                 
            }
            SetCheckinOptions(new NullProgressMonitor());
        }

        private void InitializeInBackground()
        {            
            // start a background thread that initializes settings and checks if
            // sandbox has problems and if some data in the sandbox and provides
            // information or corrective actions to the user.
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, ScmWinExplorerResources.Initializing);
            OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(viewer);
            runner.Run(delegate(Object repository, IProgressMonitor monitor)
            {
                monitor = monitor.BeginWork(ScmWinExplorerResources.STARTING_DAEMON, 5); 
                try
                {
                    SandboxWorkingCopy sandbox = null;
                    RTCShellPreferencesManager mgr = RTCShellPreferencesManager.DefaultInstance;
                    SourceControlPreferences prefs = mgr.GetSourceControlPreferences();
                    // Without sandbox tracking, sandbox stays null, so neither the log listener
                    // registration nor the UI-thread sandbox set runs.
                    if (prefs.TrackSandbox)
                    {
                        // Make a call to SandboxHistoryManager Here to Lock no: 213238_On the daemon startup, MRUSandbox will always be null.                        
                        SandboxHistoryManager.DefaultInstance.GetMapOnDays();
                        sandbox = SandboxHistoryManager.DefaultInstance.MRUSandbox;
                    }
                    
                    // Only the singleton accesses matter; these locals are never read.
                    Logger logger = Logger.DefaultInstance;
                    ContributeLogPaths logPaths = ContributeLogPaths.Instance;
                    
                    try
                    {
                        //registering event listener for new paths
                        if (sandbox != null)
                        {
                            ContributeLogPaths.registerEventListener(sandbox.DisplayName);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed listener registration is logged and startup continues.
                        RTCTrace.Msg(TraceLevel.Error, "Unable to register the event listener " + e);
                    }

                    // prefetch data for views
                    SandboxInformatonCache informationCache = SandboxInformatonCache.DefaultInstance;
                    
                    // Set sandbox on UIThread to avoid table modification from background thread
                    if(sandbox!= null)
                    {                        
                        // The sandbox is set through UIThreadManager under
                        // ThreadKey.TableModification instead of from this background delegate.
                        UIOperation operation = new UIOperation((DependencyObject contr) =>
                            {
                                FilesystemSandboxUtil.SetSandboxWithRefresh(sandbox.DisplayName);
                            });
                        UIThreadManager.DefaultInstance.RunAsyncOperationInUIThread(ThreadKey.TableModification, operation, new SubProgressMonitor(monitor, 10));                        
                    }                    
                }
                finally
                {
                    monitor.Done();
                }
                // The operation produces no result.
                return null;
            },
            null, delegate(Object inparm, Object outparm, bool isCancelled, Exception e)
            {
                // The completion callback only traces an exception; the cancellation flag and
                // outputs are ignored.
                if (e != null)
                {
                    RTCTrace.Exception(e);
                }
            });
        }

        //set sandbox
        private void SetSandBox(String sandbox, IProgressMonitor monitor)
        {
            SyncCache cache = SyncCache.Instance;
            // Sets the current copy file area on SyncCache before listening is enabled, each with
            // 5 of the 15 units.
            monitor = monitor.BeginWork(ScmWinExplorerResources.SETTING_SANDBOX, 15);
            try
            {
                cache.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 5));
                FilesystemClient.DefaultInstance.EnableSandboxListening(new SubProgressMonitor(monitor, 5));
            }
            finally
            {
                monitor.Done();
            }
        }
        
        private void SyncCache_SandboxCorruptionEvent(object sender, SyncEventsMediator.SandboxCorruptionEventArgs e)
        {
            // Builds the message by formatting RepairUtil.REBUILD_MESSAGE with e.Sandbox. Clicking
            // the notification calls RepairRequired for that same sandbox.
            ClientEnvironment.CurrentINotificationProvider.SetNotification(new NotificationData()
            {
                DetailedMessage = "",
                HandleClick = true,
                Message = String.Format(RepairUtil.REBUILD_MESSAGE, e.Sandbox),                
                Title = RepairUtil.CRASH_DETECTED_TITLE,
                ClickHandler = delegate()
                {
                    RepairUtil.RepairRequired(e.Sandbox);
                }
            });
        }

        /// <summary>
        /// Reuses SandboxCorruptionEventArgs; only the message, title and click action differ from
        /// the corruption handler.
        /// </summary>
        private void SyncCache_SandboxMigrationEvent(object sender, SyncEventsMediator.SandboxCorruptionEventArgs e)
        {
            ClientEnvironment.CurrentINotificationProvider.SetNotification(new NotificationData()
            {
                DetailedMessage = "",
                HandleClick = true,
                Message = String.Format(RepairUtil.MIGRATE_MESSAGE, e.Sandbox),                
                Title = RepairUtil.MIGRATION_REQUIRED_TITLE,
                ClickHandler = delegate()
                {
                    RepairUtil.MigrateRequired(e.Sandbox);
                }
            });
        }

        private void Rebuild_ButtonClickEvent(object sender, BasicMessageDialog.ButtonClickEventArgs e)
        {
            // Repairs only on OK. ModelessData is cast with as, so anything other than a string is
            // passed on as null.
            if (e.Result == MessageBoxResult.OK)
            {
                RepairUtil.RepairMetadata(null, e.ModelessData as String);
            }
        }
        /// <summary>
        /// Only the SandboxConnected subscription is removed here.
        /// </summary>
        ~ScmInitializer()
        {
            FilesystemEventMediator iFilesystemEventMediator = FilesystemEventMediator.DefaultInstance;
            iFilesystemEventMediator.SandboxConnected -= SandboxConnected;
        }
    }

}
