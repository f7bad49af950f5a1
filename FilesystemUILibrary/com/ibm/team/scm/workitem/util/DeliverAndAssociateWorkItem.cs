using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.operationparms;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.data;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// Delivers the outgoing change sets of the components the selected files and folders are shared in
    /// to the flow targets of their repository workspaces, with the work items the user names associated first.
    /// </summary>
    public static class DeliverAndAssociateWorkItem
    {
        internal static readonly string DeliverTitle = ScmUILibraryCommonMessages.DeliverTitle;
        internal const string DeliverError = "The changes could not be delivered.";
        private const string DeliverAllQuestion = "All the outgoing change sets of the components of the selection will be delivered, not only those of the selected files. Deliver them?";
        private const string WorkItemNumbers = "Work items to associate with the change sets, by number, separated by commas:";
        private const string PendingChangesQuestion = "Some of the selected files have changes that are not checked in; they will not be delivered. Deliver the checked-in changes?";

        /// <summary>Delivers with the options the menus set in DeliverScmPrefs and DeliverWorkItemPrefs.</summary>
        public static void DeliverWithProgress(string sandbox, string[] paths)
        {
            DeliverWithProgress(sandbox, paths, null,
                new DeliverScmParms(DeliverScmPrefs.DefaultInstance.WarnForExtraFiles, DeliverScmParms.PendingChangesOption.PROMPT),
                new DeliverWorkItemPreferences(DeliverWorkItemPrefs.DefaultInstance.AskForWorkItems));
        }

        /// <param name="changeSetItemIds">the change sets to deliver; null delivers all the outgoing ones of those components</param>
        /// <param name="workItemOptions">whether to ask for work items (by number) to associate with the current change sets of
        /// the files before they are delivered</param>
        public static void DeliverWithProgress(string sandbox, string[] paths, string[] changeSetItemIds, DeliverScmParms scmOptions, DeliverWorkItemPreferences workItemOptions)
        {
            List<ChangeSetKey> components = null;
            bool pendingChanges = false;
            if (!OperationUtil.Run(DeliverTitle, DeliverError, monitor =>
            {
                components = paths.Select(p => FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, p, monitor))
                    .Where(p => p.Shared && p.Share != null).Select(p => new ChangeSetKey(p.Share.ComponentItemId, p.Share.ContextItemId)).Distinct().ToList();
                pendingChanges = scmOptions.PendingChanges == DeliverScmParms.PendingChangesOption.PROMPT && FilesystemUtil.GetLocalChanges(sandbox, paths, monitor).Length > 0;
            }))
            {
                return;
            }
            if ((pendingChanges && !Confirm(PendingChangesQuestion)) || (scmOptions.WarnForExtraChanges && changeSetItemIds == null && !Confirm(DeliverAllQuestion)))
            {
                return;
            }
            string[] workItems = workItemOptions.AskForWorkItems ? AskForWorkItems() : new string[0];
            OperationUtil.Run(DeliverTitle, DeliverError, monitor =>
            {
                if (workItems.Length > 0)
                {
                    WorkItemLinks.Link(paths, sandbox, workItems, false, monitor);
                }
                foreach (ChangeSetKey component in components)
                {
                    FilesystemClient.DefaultInstance.Deliver(sandbox, component.WorkspaceItemId, component.ComponentItemId, changeSetItemIds, monitor);
                }
                SandboxInformatonCache.DefaultInstance.Refresh(sandbox, paths, monitor);
            });
        }

        /// <returns>the numbers of the work items the user names (none when cancelled)</returns>
        private static string[] AskForWorkItems()
        {
            InputDialog ask = new InputDialog(null, DeliverTitle, WorkItemNumbers, string.Empty);
            return WPFUtil.ShowModalDialog(ask) == true ? ask.Value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
        }

        private static bool Confirm(string question)
        {
            return MessageDialog.YesNo(DeliverTitle, question, MessageBoxResult.Yes) == MessageBoxResult.Yes;
        }
    }
}
