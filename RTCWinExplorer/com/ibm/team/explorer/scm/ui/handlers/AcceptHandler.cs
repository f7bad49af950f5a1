/*
 * Accepts incoming changes for a chosen set of files in a sandbox. The constructor copies the
 * request parameters, and executing the command first runs the login step for the sandbox and
 * share directory, then starts DoAccept. DoAccept runs a blocking, cancellable background job
 * under a progress dialog. That job resolves the files to versionable ids, gathers incoming
 * change-set data and incoming baselines as the flags ask, and packs the artifacts into an
 * AcceptData result. A completion callback then filters out cancellation, errors and empty
 * results, may ask the user to confirm, and runs the accept operation; RunCompleted warns about
 * conflicts once the operation succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using com.ibm.team.scm.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using System.Dynamic;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client;
using System.Windows.Input;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.ui.util;
using com.ibm.team.explorer.scm.util;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.client.@internal;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using System.Diagnostics;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.io;
using System.Windows;
namespace com.ibm.team.explorer.scm.ui.handlers
{
    class AcceptHandler : WorkspaceUpdateByAcceptHandler
    {
        private string Sandbox = string.Empty;
        private string ShareDir = string.Empty;
        /// <summary>
        /// The paths are copied with AddRange, so later changes to the parameter list do not reach
        /// this handler; a null versionables list makes the constructor throw
        /// ArgumentNullException.
        /// </summary>
        private List<string> Versionables = new List<string>();
        private bool IncludeChangesets;
        private bool IncludeBaselines;

        public AcceptHandler(AcceptParameters parms)
            : base(null, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand)
        {
            Sandbox = parms.sandbox;
            ShareDir = parms.shareDir;
            Versionables.AddRange(parms.versionables);
            IncludeChangesets = parms.includeChangesets;
            IncludeBaselines = parms.includeBaselines;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            // DoAccept is handed over as a delegate, so the accept runs only when the login step
            // invokes it.
            AcceptFilesUtility.DoLoginBeforeAccept(Sandbox, ShareDir, new ThreadStart(delegate()
            {
                DoAccept();
            }));
        }

        /// <summary>
        /// Carries the background job's result to the completion callback, which reads it once the
        /// job has finished.
        /// </summary>
        private class AcceptData
        {
            public List<ChangeSetArtifact> changesetArtifacts;
            public List<BaselineArtifact> baselineArtifacts;
            /// <summary>
            /// Set when incoming change sets touch versionables beyond the selected ones; it drives
            /// the optional confirmation prompt.
            /// </summary>
            public bool AffectsMoreThanInput;
        }

        private void DoAccept()
        {

            ProgressMonitorDialog pmd = new ProgressMonitorDialog(null, ScmUILibraryCommonMessages.ACCEPT_TITLE);
            OperationRunner<object, AcceptData> runner = new OperationRunner<object, AcceptData>(pmd);
            runner.IsBlocking = true;
            runner.CanCancel = true;
            runner.Run((nullObj, monitor) =>
            {
                try
                {
                    // With no selected paths the job returns null, and the completion callback
                    // then returns without doing anything.
                    if (Versionables != null && Versionables.Count > 0)
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.ACCEPT_FILES, 100);
                        String[] versionableArray = Versionables.ToArray();
                        String[] versionableIdArray = null;
                        // These start as empty arrays, not null, so the artifact builders and the
                        // extra-files check can still loop over them when IncludeChangesets or
                        // IncludeBaselines is off.
                        IncomingFileSyncInformation[] incomingFileSyncInfoArray = new IncomingFileSyncInformation[0];
                        IncomingBaselineInformation[] incomingBaselineInfoArray = new IncomingBaselineInformation[0];
                        // The id array lines up with the path array and is passed on for both the
                        // change-set lookup and the extra-files check.
                        versionableIdArray = FilesystemUtil.GetVersionableIds(new SubProgressMonitor(monitor, 30), versionableArray, Sandbox);
                        if (IncludeChangesets)
                        {
                            SyncCache.Instance.GetChangesetDataForIncomingFiles(versionableArray, versionableIdArray, out incomingFileSyncInfoArray, new SubProgressMonitor(monitor, 30));
                        }
                        if (IncludeBaselines)
                        {
                            incomingBaselineInfoArray = FilesystemUtil.GetIncomingBaslinesForShares(Sandbox, versionableArray, new SubProgressMonitor(monitor, 30));
                        }
                        monitor.Worked(50);
                        List<ChangeSetArtifact> changesetArtifacts = CreateChangeSetArtifacts(Sandbox, incomingFileSyncInfoArray);
                        List<BaselineArtifact> incomingBaselines = CreateBaselineArtifacts(Sandbox, incomingBaselineInfoArray);
                        // Only one baseline goes into the accept, the one that
                        // GetLatestBaselineArtifact picks, even when several are incoming.
                        BaselineArtifact latestBase = GetLatestBaselineArtifact(incomingBaselines);
                        List<BaselineArtifact> baselineArtifacts = new List<BaselineArtifact>();
                        if (incomingBaselines.Count > 0)
                        {
                            // If no baseline can be picked, the error is traced and shown, but the
                            // job still returns data, so any change sets are accepted without
                            // baselines.
                            if (latestBase == null)
                            {
                                RTCTrace.Msg(TraceLevel.Error, "No latest baseline found in the list of baselines passed in");
                                MessageDialog.SimpleErrorMessage(null, ScmUILibraryCommonMessages.ACCEPT_TITLE, ScmUILibraryCommonMessages.ACCEPT_FAILED_USE_PC);
                            }
                            else
                            {
                                baselineArtifacts.Add(latestBase);
                            }

                        }
                        AcceptData data = new AcceptData();
                        data.baselineArtifacts = baselineArtifacts;
                        data.changesetArtifacts = changesetArtifacts;
                        // This compares the versionable ids in the incoming change sets with the
                        // selected ids, to learn whether accepting would change other files too.
                        data.AffectsMoreThanInput = AcceptFilesUtility.DoIncomingChangeSetsHaveMoreVersionableIds(new SubProgressMonitor(monitor, 30), incomingFileSyncInfoArray, versionableIdArray);
                        monitor.Worked(50);
                        return data;
                    }
                }
                finally
                {
                    // The finally block closes the monitor both on a normal return and when a
                    // lookup throws; the exception still reaches the completion callback as its
                    // error.
                    monitor.Done();
                }
                return null;
            }, null,
                (nullObj, data, isCancelled, error) =>
                {
                    // The checks run in a fixed order: cancellation, then error, then an empty
                    // result, so data is never read unless the job finished normally.
                    if (isCancelled)
                    {
                        return;
                    }

                    if (error != null)
                    {
                        ExceptionHandler.Handle(ScmUILibraryCommonMessages.ACCEPT_TITLE, ScmUILibraryCommonMessages.ERROR_GETTING_CHANGESETINFO, error);
                        return;
                    }
                    if (data == null)
                    {
                        return;
                    }
                    // The prompt appears only when the preference asks for it, and No is the
                    // default answer; choosing No abandons the whole accept.
                    if (data.AffectsMoreThanInput && AcceptScmPrefs.DefaultInstance.WarnForExtraFiles)
                    {                        
                        MessageBoxResult status = MessageDialog.YesNo(ScmUILibraryCommonMessages.ACCEPT_TITLE, ScmUILibraryCommonMessages.Accept_More_Than_Selected_Warning, MessageBoxResult.No);
                        if (status == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                    // see if we found any changes to accept
                    if (data.changesetArtifacts.Count > 0 || data.baselineArtifacts.Count > 0)
                    {
                        WorkspaceUpdateByAcceptOperation op = new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), data.baselineArtifacts, data.changesetArtifacts);
                        // The instruction is set only when the preference is on and the operation
                        // exposes both a dilemma and its instruction, so neither can be
                        // dereferenced while null.
                        if (AcceptScmPrefs.DefaultInstance.CheckInBeforeAccept && op.PendingChangesDilemma != null && op.PendingChangesDilemma.Instruction != null)
                        {
                            op.PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
                        }

                        // PreRun from the base handler can still veto the run before the operation
                        // starts under a progress viewer.
                        if (PreRun(op))
                        {
                            this.RunOperationWithProgressViewer(op);
                        }
                    }
                });
        }

        /// <summary>
        /// Picks the first entry as the latest, so the order of the incoming list decides which
        /// baseline is accepted. It returns null for a null or empty list.
        /// </summary>
        private BaselineArtifact GetLatestBaselineArtifact(List<BaselineArtifact> baselineArtifacts)
        {
            BaselineArtifact latestBaseline = null;
            if (baselineArtifacts == null)
            {
                return null;
            }
            if (baselineArtifacts.Count == 0)
            {
                return null;
            }
            latestBaseline = baselineArtifacts[0];
            return latestBaseline;
        }

        /// <summary>
        /// Each complete entry becomes a chain of workspace, then component, then baseline
        /// artifacts marked NEW. Entries missing any of the three sync objects are skipped, so the
        /// result can be shorter than the input.
        /// </summary>
        private List<BaselineArtifact> CreateBaselineArtifacts(String Sandbox, IncomingBaselineInformation[] baselineInfoArray)
        {
            List<BaselineArtifact> incomingBaselineArtifacts = new List<BaselineArtifact>();

            foreach (IncomingBaselineInformation wsInfo in baselineInfoArray)
            {
                if (wsInfo.wkspSyncDTO != null && wsInfo.compSyncDTO != null && wsInfo.baselineSyncDTO != null)
                {
                    WorkspaceArtifact wksArtifact = new WorkspaceArtifact(Sandbox, wsInfo.wkspSyncDTO);
                    ComponentArtifact compArtifact = new ComponentArtifact(wksArtifact, wsInfo.compSyncDTO);
                    BaselineArtifact baseArtifact = new BaselineArtifact(compArtifact, wsInfo.baselineSyncDTO, ArtifactStatus.NEW);
                    incomingBaselineArtifacts.Add(baseArtifact);
                }
            }

            return incomingBaselineArtifacts;
        }

        /// <summary>
        /// Builds the workspace, component and change-set chain in the same way, with NEW status,
        /// and skips any entry whose three sync objects are not all present.
        /// </summary>
        private List<ChangeSetArtifact> CreateChangeSetArtifacts(String sandbox, IncomingFileSyncInformation[] incomingFileSyncInfos)
        {
            List<ChangeSetArtifact> incomingChangeSetArtifacts = new List<ChangeSetArtifact>();

            foreach (IncomingFileSyncInformation csInfo in incomingFileSyncInfos)
            {
                if (csInfo.wkspSyncDTO != null && csInfo.compSyncDTO != null && csInfo.changeSetSyncDTO != null)
                {
                    WorkspaceArtifact wksArtifact = new WorkspaceArtifact(sandbox, csInfo.wkspSyncDTO);
                    ComponentArtifact compArtifact = new ComponentArtifact(wksArtifact, csInfo.compSyncDTO);
                    ChangeSetArtifact csArtifact = new ChangeSetArtifact(compArtifact, csInfo.changeSetSyncDTO, ArtifactStatus.NEW);

                    incomingChangeSetArtifacts.Add(csArtifact);
                }
            }

            return incomingChangeSetArtifacts;
        }

        /// <summary>
        /// The base completion logic runs first, and the conflict warning follows only when the
        /// operation succeeded, was not cancelled and raised no error.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            base.RunCompleted(operation, result, cancelled, error);
            if (result && !cancelled && error == null)
            {
                FilesystemUtil.WarnOnConflict(Versionables.ToArray(), Sandbox);
            }
        }
    }
}
