/*
 * ChangeSets asks the sync cache for the active outgoing change set data of the files and keeps
 * one entry per change set. Describe and Link both build on it. Describe fetches each work item
 * linked to those change sets and formats it as "id: summary". Link resolves work item numbers to
 * item IDs in each change set's repository and links or unlinks them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.util;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>The work items associated with the current outgoing change sets of files (work items named by number).</summary>
    public static class WorkItemLinks
    {
        /// <summary>
        /// This is the message of the exception Link throws when the files have no outgoing change
        /// set.
        /// </summary>
        private const string NoChangeSet = "None of the selected files has an outgoing change set.";

        /// <returns>"id: summary" of each work item associated with the current change sets of the files</returns>
        public static List<string> Describe(string[] paths, string sandbox, IProgressMonitor monitor)
        {
            List<string> described = new List<string>();
            foreach (OutgoingFileSyncInformation changeSet in ChangeSets(paths, sandbox, monitor))
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(changeSet.wkspSyncDTO.RepositoryUrl);
                // A change set with a null WorkItems array is treated as having no links.
                foreach (var link in changeSet.changeSetSyncDTO.WorkItems ?? new com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO[0])
                {
                    WorkItemDTO workItem = WorkItemClient.DefaultInstance.GetWorkItem(link.WorkItemItemId, repository, true, false, false, false, monitor);
                    // Attribute yields null for a missing key, and concatenation turns null into
                    // empty text. Id 42 with summary "Fix" gives "42: Fix", and a missing id gives
                    // ": Fix".
                    described.Add(Attribute(workItem, "id") + ": " + Attribute(workItem, "summary"));
                }
            }
            // Distinct drops repeats when one work item is linked to several of the change sets.
            return described.Distinct().ToList();
        }

        /// <summary>Associates the work items of the numbers with the current change sets of the files, or (remove) takes them away.</summary>
        public static void Link(string[] paths, string sandbox, IEnumerable<string> numbers, bool remove, IProgressMonitor monitor)
        {
            List<OutgoingFileSyncInformation> changeSets = ChangeSets(paths, sandbox, monitor);
            // Throwing before the loop means nothing is linked when no change set is found.
            if (changeSets.Count == 0)
            {
                throw new ResourceNotFoundException(NoChangeSet);
            }
            foreach (OutgoingFileSyncInformation changeSet in changeSets)
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(changeSet.wkspSyncDTO.RepositoryUrl);
                // Numbers are resolved again for each change set, in that change set's own
                // repository, so the same number can map to different item IDs.
                string[] workItemIds = numbers.Select(n => WorkItemClient.DefaultInstance.GetWorkItemById(n, repository, false, false, false, false, monitor).ItemId).ToArray();
                FilesystemClient.DefaultInstance.LinkWorkItems(sandbox, changeSet.wkspSyncDTO.WorkspaceItemId, changeSet.compSyncDTO.ComponentItemId,
                    changeSet.changesetId, workItemIds, remove, monitor);
            }
        }

        private static List<OutgoingFileSyncInformation> ChangeSets(string[] paths, string sandbox, IProgressMonitor monitor)
        {
            OutgoingFileSyncInformation[] found;
            SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(FilesystemUtil.GetVersionableIds(monitor, paths, sandbox), out found, monitor);
            // Several files in one change set give several entries. Grouping by changesetId keeps
            // the first of each, so three files in two change sets give two entries.
            return found.GroupBy(f => f.changesetId).Select(g => g.First()).ToList();
        }

        private static string Attribute(WorkItemDTO workItem, string key)
        {
            // Null Attributes or a missing key both give null.
            AttributeEntry entry = workItem.Attributes == null ? null : workItem.Attributes.FirstOrDefault(a => a.Key == key);
            return entry == null ? null : Convert.ToString(entry.Value);
        }
    }
}
