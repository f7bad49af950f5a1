using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.util;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.explorer.scm.workitems.provider
{
    /// <summary>
    /// The work items of the current outgoing change sets of selected files: associates work items (asked by
    /// number) with them, takes associations away, or lists the associated work items.
    /// </summary>
    public static class AssociateRemoveWorkItemUtility
    {
        private const string AssociateTitle = "Associate Work Items";
        private const string WorkItemNumbers = "Work item numbers, separated by commas:";
        private const string NoChangeSet = "None of the selected files has an outgoing change set.";
        private const string NoWorkItem = "The change sets of the selected files are associated with no work item.";

        public static void AssociateWorkItemsWithProgress(string[] paths, string sandbox)
        {
            Link(paths, sandbox, AssociateTitle, false);
        }

        public static void RemoveWorkItems(string[] paths, string sandbox, string title)
        {
            Link(paths, sandbox, title, true);
        }

        public static void ShowWorkItems(string[] paths, string sandbox, string title)
        {
            List<string> workItems = null;
            if (Run(title, monitor => workItems = DescribeWorkItems(paths, sandbox, monitor)))
            {
                MessageBox.Show(workItems.Count == 0 ? NoWorkItem : string.Join(Environment.NewLine, workItems), title);
            }
        }

        /// <returns>"id: summary" of each work item associated with the current change sets of the files</returns>
        internal static List<string> DescribeWorkItems(string[] paths, string sandbox, IProgressMonitor monitor)
        {
            List<string> described = new List<string>();
            foreach (OutgoingFileSyncInformation changeSet in ChangeSets(paths, sandbox, monitor))
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(changeSet.wkspSyncDTO.RepositoryUrl);
                foreach (var link in changeSet.changeSetSyncDTO.WorkItems ?? new com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO[0])
                {
                    WorkItemDTO workItem = WorkItemClient.DefaultInstance.GetWorkItem(link.WorkItemItemId, repository, true, false, false, false, monitor);
                    described.Add(Attribute(workItem, "id") + ": " + Attribute(workItem, "summary"));
                }
            }
            return described.Distinct().ToList();
        }

        /// <summary>Associates the work items of the numbers with the current change sets of the files, or (remove) takes them away.</summary>
        internal static void LinkWorkItems(string[] paths, string sandbox, IEnumerable<string> numbers, bool remove, IProgressMonitor monitor)
        {
            List<OutgoingFileSyncInformation> changeSets = ChangeSets(paths, sandbox, monitor);
            if (changeSets.Count == 0)
            {
                throw new ResourceNotFoundException(NoChangeSet);
            }
            foreach (OutgoingFileSyncInformation changeSet in changeSets)
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(changeSet.wkspSyncDTO.RepositoryUrl);
                string[] workItemIds = numbers.Select(n => WorkItemClient.DefaultInstance.GetWorkItemById(n, repository, false, false, false, false, monitor).ItemId).ToArray();
                FilesystemClient.DefaultInstance.LinkWorkItems(sandbox, changeSet.wkspSyncDTO.WorkspaceItemId, changeSet.compSyncDTO.ComponentItemId,
                    changeSet.changesetId, workItemIds, remove, monitor);
            }
        }

        private static void Link(string[] paths, string sandbox, string title, bool remove)
        {
            InputDialog dialog = new InputDialog(null, title, WorkItemNumbers, string.Empty);
            if (WPFUtil.ShowModalDialog(dialog) == true)
            {
                string[] numbers = dialog.Value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Run(title, monitor => LinkWorkItems(paths, sandbox, numbers, remove, monitor));
            }
        }

        private static List<OutgoingFileSyncInformation> ChangeSets(string[] paths, string sandbox, IProgressMonitor monitor)
        {
            OutgoingFileSyncInformation[] found;
            SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(FilesystemUtil.GetVersionableIds(monitor, paths, sandbox), out found, monitor);
            return found.GroupBy(f => f.changesetId).Select(g => g.First()).ToList();
        }

        private static string Attribute(WorkItemDTO workItem, string key)
        {
            AttributeEntry entry = workItem.Attributes == null ? null : workItem.Attributes.FirstOrDefault(a => a.Key == key);
            return entry == null ? null : Convert.ToString(entry.Value);
        }

        private static bool Run(string title, Action<IProgressMonitor> work)
        {
            bool done = false;
            OperationRunner<object, object> runner = new OperationRunner<object, object>(
                ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(null, title)) { IsBlocking = true, CanCancel = true };
            runner.Run((input, monitor) =>
            {
                work(monitor);
                return null;
            }, null, (input, output, cancelled, e) =>
            {
                if (e != null && !cancelled)
                {
                    ExceptionHandler.Handle(title, e.Message, e);
                }
                done = e == null && !cancelled;
            });
            return done;
        }
    }
}
