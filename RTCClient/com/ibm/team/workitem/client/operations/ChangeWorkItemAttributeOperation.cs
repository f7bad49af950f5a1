/*
 * Sets one attribute to one value on a list of work items in a single bulk edit, then reloads each
 * reported item from the server so the caller receives its current state. Run reserves 2000
 * progress units. The bulk edit gets the monitor directly, and 1000 units are split evenly among
 * the returned reports for the refresh. The inputs are fixed at construction and exposed through
 * getters.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.client.resources;
using com.ibm.team.workitem.rest.dto;

namespace com.ibm.team.workitem.client.operations {

    public class ChangeWorkItemAttributeOperation {

        private readonly List<String> workItem_ItemIds;
        private readonly String attributeId;
        private readonly String attributeValue;
        private readonly ITeamRepository repository;

        public ChangeWorkItemAttributeOperation(List<String> workItem_ItemIds, String attributeId, String attributeValue, ITeamRepository repository)
	    {
		    this.workItem_ItemIds = workItem_ItemIds;
		    this.attributeId = attributeId;
		    this.attributeValue = attributeValue;
            this.repository = repository;
	    }
        public String AttributeId
	    {
		    get
		    {
			    return attributeId;
		    }
	    }

	    public List<String> WorkItem_ItemIds
	    {
		    get
		    {
			    return workItem_ItemIds;
		    }
	    }

        public String AttributeValue
	    {
		    get
		    {
			    return attributeValue;
		    }
	    }

        /// <summary>
        /// Returns null when the ID list is null or empty, or when the attribute ID or value is
        /// null or empty. It also returns null when the repository is null or not logged in,
        /// because the bulk edit is then skipped and result stays null. The finally block marks the
        /// monitor done on every path.
        /// </summary>
        public OperationReportDTO[] Run(IProgressMonitor monitor) {
            OperationReportDTO[] result = null;
            String monitorTitle = String.Format(WorkItemClientResources.CHANGE_WORK_ITEM_ATTRIBUTE_OPERATION, AttributeId);
            monitor = ProgressMonitorUtil.BeginWork(monitor, monitorTitle, 2000);
            try {
                if (workItem_ItemIds != null && workItem_ItemIds.Count > 0 && !String.IsNullOrEmpty(attributeValue) && !String.IsNullOrEmpty(AttributeId)) {

                    WorkItemClient workItemClient = WorkItemClient.DefaultInstance;
                    string[] attributeIdAry = { AttributeId };
                    string[] attributeValueAry = { attributeValue };
                    if (this.repository != null && this.repository.State == TeamRepositoryState.LOGGED_IN) {
                        result = workItemClient.BulkEditWorkItems(workItem_ItemIds.ToArray(), attributeIdAry, attributeValueAry, this.repository, monitor);
                    }

                    //[Refresh]: Get the changed workItems from the server and refresh them.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    if (result != null && result.Length > 0) {
                        // Integer division: with 3 reports each gets 333 units, so 1 of the 1000
                        // is never reported; with more than 1000 reports each gets 0.
                        int subWork = 1000 / result.Length;
                        foreach (OperationReportDTO report in result) {
                            // Reports with severity 4 are not refreshed and only advance the
                            // monitor; for every other report, the WorkItem is replaced with a
                            // copy fetched again from the server.
                            if (report.Severity != 4) {
                                WorkItemDTO refreshedWorkItem = workItemClient.GetWorkItem(report.WorkItem.ItemId, this.repository, true,
                                                                                           false, false, false,
                                                                                           new SubProgressMonitor(monitor, subWork));
                                report.WorkItem = refreshedWorkItem;
                                ProgressMonitorUtil.CheckCancel(monitor);
                            } else {
                                monitor.Worked(subWork);
                            }
                        }

                    }

                    return result;
                }
            } finally {
                ProgressMonitorUtil.Done(monitor);
            }
            return null;
        }
    }
}
