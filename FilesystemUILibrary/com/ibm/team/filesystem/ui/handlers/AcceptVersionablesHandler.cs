/*
 * Accepting incoming change sets for selected paths is wrapped in a command handler that only
 * builds the operation. Run collects the incoming data, asks the preference questions, and can
 * check in local changes. It then calls Accept once per workspace and component, and finally
 * refreshes the cache and warns about conflicts. Any early false return still ends the monitor in
 * the finally block.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.dilemmas;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>Accepts the incoming change sets that change the selected files (AcceptVersionablesOperation) with a progress window.</summary>
    public class AcceptVersionablesHandler : OperationCommandHandler
    {
        /// <summary>
        /// A single static command is shared by every instance, and the base receives a null
        /// parent.
        /// </summary>
        private static readonly RoutedCommand AcceptCommand = new RoutedCommand("AcceptVersionables", typeof(AcceptVersionablesHandler));

        private readonly AcceptParameters parms;

        public AcceptVersionablesHandler(AcceptParameters parms)
            : base(null, AcceptCommand)
        {
            this.parms = parms;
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
            return new AcceptVersionablesOperation(parms);
        }
    }

    /// <summary>
    /// Accepts into the sandbox's workspaces the incoming change sets that change the selected files and folders,
    /// after the checks of the accept preferences (more changed than selected, local changes: ask, check in first);
    /// conflicts left by the accept are announced.
    /// </summary>
    public class AcceptVersionablesOperation : AbstractOperation
    {
        private readonly AcceptParameters parms;

        public AcceptVersionablesOperation(AcceptParameters parms)
        {
            this.parms = parms;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.ACCEPT_FILES, 100);
            try
            {
                string sandbox = parms.sandbox;
                string[] paths = parms.versionables.ToArray();
                // When no preferences are given, the fallback is built with false and IGNORE.
                // Under IGNORE, CheckLocalChanges neither checks in nor asks about checking in.
                AcceptScmPreferences prefs = parms.acceptScmPrefs ?? new AcceptScmPreferences(false, AcceptScmPreferences.PendingChangesOption.IGNORE);
                string[] ids = FilesystemUtil.GetVersionableIds(new SubProgressMonitor(monitor, 20), paths, sandbox);
                IncomingFileSyncInformation[] incoming = new IncomingFileSyncInformation[0];
                // Change sets of the selected files are fetched when includeChangesets is set or
                // when baselines are off. Example: both false fetches them; baselines only skips
                // them; both true fetches both lists, and they are concatenated.
                if (parms.includeChangesets || !parms.includeBaselines)
                {
                    SyncCache.Instance.GetChangesetDataForIncomingFiles(paths, ids, out incoming, new SubProgressMonitor(monitor, 10));
                }
                // Share roots are the selection's roots with nulls dropped and duplicates removed,
                // so two files in one share give one root.
                if (parms.includeBaselines)
                {
                    // up to the flow target: all that is incoming in the shares of the selection
                    string[] roots = paths.Select(SandboxUtil.GetShareRoot).Where(r => r != null).Distinct().ToArray();
                    IncomingFileSyncInformation[] all;
                    SyncCache.Instance.GetChangesetDataForIncomingFiles(roots, FilesystemUtil.GetVersionableIds(monitor, roots, sandbox), out all, monitor);
                    incoming = incoming.Concat(all).ToArray();
                }
                if (incoming.Length == 0)
                {
                    OperationUtil.Notify(ScmUILibraryCommonMessages.ACCEPT_TITLE, ScmUILibraryCommonMessages.NothingToAccept);
                    // Having nothing to accept is reported to the user and counts as not run, not
                    // as an error.
                    return false;
                }
                // A change set counts as extra when it changes any versionable id outside the
                // selection's ids. Example: selecting a.txt when its change set also touches b.txt
                // raises the question.
                if (prefs.WarnForExtraFiles && incoming.Any(i => i.changeSetSyncDTO.VersionableItemIds.Except(ids).Any())
                    && !Confirm(ScmUILibraryCommonMessages.Accept_More_Than_Selected_Warning))
                {
                    return false;
                }
                // Local changes are gathered for the whole sandbox, not just for the selected
                // paths.
                UnresolvedFileSyncInfo[] unresolved = FilesystemUtil.GetLocalChanges(sandbox, new[] { sandbox }, new SubProgressMonitor(monitor, 10));
                // With no local changes, the questions and the check-in in CheckLocalChanges are
                // skipped entirely.
                if (unresolved.Length > 0 && !CheckLocalChanges(sandbox, prefs, unresolved, incoming, new SubProgressMonitor(monitor, 20)))
                {
                    return false;
                }
                // Each Accept call targets one workspace and one component, so incoming data is
                // grouped by both ids joined with a slash.
                foreach (IGrouping<string, IncomingFileSyncInformation> component in incoming.GroupBy(i => i.wkspSyncDTO.WorkspaceItemId + "/" + i.compSyncDTO.ComponentItemId))
                {
                    IncomingFileSyncInformation first = component.First();
                    // Distinct removes change sets that appear twice when the selection's list and
                    // the share roots' list overlap.
                    FilesystemClient.DefaultInstance.Accept(sandbox, first.wkspSyncDTO.WorkspaceItemId, first.compSyncDTO.ComponentItemId,
                        component.Select(i => i.changesetId).Distinct().ToArray(), new SubProgressMonitor(monitor, 30));
                }
                // The refresh comes before WarnOnConflict so the conflict check sees the state
                // after the accept.
                SandboxInformatonCache.DefaultInstance.Refresh(sandbox, parms.versionables, new SubProgressMonitor(monitor, 10));
                FilesystemUtil.WarnOnConflict(paths, sandbox);
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <returns>false when the user stops the accept because of the local changes</returns>
        private static bool CheckLocalChanges(string sandbox, AcceptScmPreferences prefs, UnresolvedFileSyncInfo[] unresolved,
            IncomingFileSyncInformation[] incoming, IProgressMonitor monitor)
        {
            // A question is asked only when its check is on and a delegate is supplied. Only a
            // Cancel answer stops the accept; Yes and No both continue.
            if (prefs.CheckExistingUnresolved && prefs.AskOnExisting != null && !GoOn(prefs.AskOnExisting, unresolved))
            {
                return false;
            }
            HashSet<string> incomingIds = new HashSet<string>(incoming.SelectMany(i => i.changeSetSyncDTO.VersionableItemIds));
            // A local change counts as overwritten when its versionId is among the ids that the
            // incoming change sets change.
            UnresolvedFileSyncInfo[] overwritten = unresolved.Where(u => incomingIds.Contains(u.versionId)).ToArray();
            if (overwritten.Length > 0 && prefs.CheckOverwrittenUnresolved && prefs.AskOnOverwritten != null && !GoOn(prefs.AskOnOverwritten, overwritten))
            {
                return false;
            }
            // CHECKIN_ALL checks in without asking and SHOWDIALOG asks first. Any other option,
            // such as IGNORE, leaves local changes as they are.
            if (prefs.PendingChanges == AcceptScmPreferences.PendingChangesOption.CHECKIN_ALL
                || (prefs.PendingChanges == AcceptScmPreferences.PendingChangesOption.SHOWDIALOG && Confirm(ScmUILibraryCommonMessages.CheckInBeforeAccept)))
            {
                CheckinUndoUtility.CheckIn(sandbox, new[] { sandbox }, null, false, null, monitor);
            }
            return true;
        }

        private static bool Confirm(string question)
        {
            return MessageDialog.YesNo(ScmUILibraryCommonMessages.ACCEPT_TITLE, question, MessageBoxResult.Yes) == MessageBoxResult.Yes;
        }

        private static bool GoOn(AskOnUnresolvedChanges ask, UnresolvedFileSyncInfo[] unresolved)
        {
            return ask(unresolved) != MessageBoxResult.Cancel;
        }
    }
}
