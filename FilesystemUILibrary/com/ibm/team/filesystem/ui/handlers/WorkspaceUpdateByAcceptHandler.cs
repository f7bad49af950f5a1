/*
 * Accepts change sets passed as the command parameter through a WorkspaceUpdateByAcceptOperation.
 * PerformExecute builds the operation, lets PreRun settle the pending-changes instruction, and
 * then runs it without blocking behind a cancellable progress dialog. The result comes back to
 * RunCompleted on the dialog's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Runs a WorkspaceUpdateByAcceptOperation with a progress window, after asking what to do with the sandbox's local
    /// changes when that is not decided; the command's parameter names the change sets to accept.
    /// </summary>
    public class WorkspaceUpdateByAcceptHandler : OperationCommandHandler
    {
        public WorkspaceUpdateByAcceptHandler(object parent, ICommand command)
            : base(parent, command)
        {
        }

        public override string ActionTitle
        {
            get { return ScmUILibraryCommonMessages.ACCEPT_TITLE; }
        }

        protected override string ErrorMessage
        {
            get { return ScmUILibraryCommonMessages.AcceptError; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // The parameter must be an enumerable of ChangeSetArtifact. Any other value, or no
            // event args at all, yields a null operation.
            IEnumerable<ChangeSetArtifact> changeSets = ea == null ? null : ea.Parameter as IEnumerable<ChangeSetArtifact>;
            // Only change sets are accepted; the workspace, component and baseline lists are
            // always empty.
            return changeSets == null ? null : new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(),
                new List<BaselineArtifact>(), changeSets.ToList());
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            // A null operation, from a missing or wrong parameter, makes the command do nothing.
            WorkspaceUpdateByAcceptOperation operation = CreateOperation(sender, ea) as WorkspaceUpdateByAcceptOperation;
            if (operation != null && PreRun(operation))
            {
                RunOperationWithProgressViewer(operation);
            }
        }

        /// <summary>Asks whether to check the local changes in first, when that is not decided.</summary>
        /// <returns>whether to run the operation</returns>
        protected bool PreRun(WorkspaceUpdateByAcceptOperation operation)
        {
            PendingChangesDilemma dilemma = operation.PendingChangesDilemma;
            // The user is asked only when a dilemma exists and its instruction is still unset, so
            // a decision made earlier is kept.
            if (dilemma != null && dilemma.Instruction.pendingChangesInstruction == null)
            {
                // Yes maps to CONTINUE and No to IGNORE, and the answer is stored on the
                // operation's dilemma for the run.
                dilemma.Instruction.pendingChangesInstruction = MessageDialog.YesNo(Parent, ActionTitle, ScmUILibraryCommonMessages.CheckInBeforeAccept,
                    MessageBoxResult.Yes, MessageBoxResult.No) == MessageBoxResult.Yes ? PendingChangesInstruction.CONTINUE : PendingChangesInstruction.IGNORE;
            }
            // PreRun never cancels; it returns true in every case.
            return true;
        }

        protected void RunOperationWithProgressViewer(AbstractOperation operation)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(Parent, ActionTitle);
            // IsBlocking false returns control to the caller at once, and the operation runs while
            // the dialog shows progress and allows cancel.
            OperationRunner<AbstractOperation, bool> runner = new OperationRunner<AbstractOperation, bool>(dialog) { IsBlocking = false, CanCancel = true };
            // The completion callback is queued on the dialog's dispatcher, so RunCompleted runs
            // on the UI thread whichever thread finished the operation.
            runner.Run((op, monitor) => op.Run(monitor), operation,
                (op, result, cancelled, error) => dialog.Dispatcher.BeginInvoke(new Action(() => RunCompleted(op, result, cancelled, error))));
        }
    }
}
