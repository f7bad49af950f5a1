/*
 * Fetches the values offered for the "owner" attribute of a work item, given its type, category
 * and target in a project area. It makes one call to the shared work item client under a monitor
 * begun with 1000 units. The finally block closes that monitor even if the call throws.
 */
using System;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.client.resources;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.client.operations {

    public class FetchOwnersOperation {
        private readonly ProjectAreaWorkingCopy projectArea;
        private readonly String typeId;
        private readonly String categoryId;
        private readonly String targetId;

        public FetchOwnersOperation(ProjectAreaWorkingCopy projectArea, String typeId, String categoryId, String targetId)
        {
            this.projectArea = projectArea;
            this.typeId = typeId;
            this.categoryId = categoryId;
            this.targetId = targetId;
        }

        public UIItemDTO[] FetchOwnerValues(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemClientResources.FETCHING_CONTRIBUTORS, 1000);
            try
            {
                WorkItemClient workItemClient = WorkItemClient.DefaultInstance;
                // Whatever the client returns, null included, goes straight back to the caller.
                UIItemDTO[] result = workItemClient.GetValues(projectArea, typeId, "owner", categoryId, targetId, null, null, monitor);
                return result;
            }
            finally
            {
                // Calls Done on the monitor returned by BeginWork, not on the one passed in.
                monitor.Done();
            }
        }
    }
}
