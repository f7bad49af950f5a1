using System;
using System.Collections.Generic;

namespace com.ibm.team.workitem.client.internalimpl {
    /// <summary>
    /// Every method resolves its service from the repository or project area it is given, so one
    /// instance can serve any number of repositories without holding per-repository state.
    /// </summary>
    public class WorkItemClient : IWorkItemClient {

        private static readonly WorkItemClient instance;

        /// <summary>
        /// The static constructor runs once, before the first use of the type, so DefaultInstance
        /// never returns null.
        /// </summary>
        static WorkItemClient() {
            instance = new WorkItemClient();
        }

        public static WorkItemClient DefaultInstance {
            get {
                return instance;
            }
        }

        /// <summary>
        /// The service proxy is looked up again on every call through the repository's
        /// ServiceInterfaceManager, and nothing is cached in this class.
        /// </summary>
        private static com.ibm.team.workitem.rest.IWorkItemRestService GetService(com.ibm.team.repository.common.ITeamRepository repository) {
            com.ibm.team.repository.service.rest.ServiceInterfaceManager serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.workitem.rest.IWorkItemRestService service = serviceInterfaceManager.GetModeledRestServiceInterface<com.ibm.team.workitem.rest.IWorkItemRestService>();
            return service;
        }

        /// <summary>
        /// Unlike the other lookups, this one is public and uses GetCALMRestServiceInterface
        /// instead of GetModeledRestServiceInterface.
        /// </summary>
        public static com.ibm.team.workitem.common.rest.internalrest.ICALMFoundationRestService GetCALMService(com.ibm.team.repository.common.ITeamRepository repository) {
            com.ibm.team.repository.service.rest.ServiceInterfaceManager serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.workitem.common.rest.internalrest.ICALMFoundationRestService service = serviceInterfaceManager.GetCALMRestServiceInterface<com.ibm.team.workitem.common.rest.internalrest.ICALMFoundationRestService>();
            return service;
        }

        private static com.ibm.team.workitem.rest.ITptRestService GetITptService(com.ibm.team.repository.common.ITeamRepository repository) {
            com.ibm.team.repository.service.rest.ServiceInterfaceManager serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.workitem.rest.ITptRestService service = serviceInterfaceManager.GetModeledRestServiceInterface<com.ibm.team.workitem.rest.ITptRestService>();
            return service;
        }

        private static com.ibm.team.workitem.rest.IValueSetRestService GetValueSetService(com.ibm.team.repository.common.ITeamRepository repository) {
            com.ibm.team.repository.service.rest.ServiceInterfaceManager serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.workitem.rest.IValueSetRestService service = serviceInterfaceManager.GetModeledRestServiceInterface<com.ibm.team.workitem.rest.IValueSetRestService>();
            return service;
        }

        /// <summary>
        /// Retrieve a new work item for the specified project area and work item type
        /// </summary>
        /// <param name="projectArea">the project area</param>
        /// <param name="typeId">the type ID</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>a new work item</returns>
        public com.ibm.team.workitem.rest.dto.WorkItemDTO GetNewWorkItem(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string typeId, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            // A null project area raises ArgumentException, not ArgumentNullException, with a
            // resource message. Every project-area overload that checks its argument follows the
            // same rule.
            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            // The project area's Parent is the repository whose service is called.
            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetWorkItem2 parms = new com.ibm.team.workitem.rest.ParmsGetWorkItem2();
            // The server identifies the project area by its item ID only. No item ID of a work
            // item is sent, so the result describes an unsaved work item of typeId.
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;

            com.ibm.team.workitem.rest.dto.WorkItemDTO result = service.getWorkItemDTO2(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve the work item for the specified ID with all attributes, links, approvals and history.
        /// </summary>
        /// <param name="workItem_ItemId">the work item's item ID</param>
        /// <param name="repository">the repository</param>        
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the DTO represeting the work item</returns>
        public com.ibm.team.workitem.rest.dto.WorkItemDTO GetWorkItem(string workItem_ItemId, com.ibm.team.repository.common.ITeamRepository repository, bool? includeAttributes, 
            bool? includeLinks, bool? includeApprovals, bool? includeHistory, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParmsGetWorkItem2 parms = new com.ibm.team.workitem.rest.ParmsGetWorkItem2();
            parms.itemId = workItem_ItemId;
            parms.includeAttributes = includeAttributes;
            parms.includeLinks = includeLinks;
            parms.includeApprovals = includeApprovals;
            parms.includeHistory = includeHistory;

            com.ibm.team.workitem.rest.dto.WorkItemDTO result = service.getWorkItemDTO2(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve the work item with all attributes, links, approvals and history for the specifed public ID (unique within a project area).
        /// </summary>
        /// <param name="workItemId">the workItem's ID</param>
        /// <param name="repository">the repository</param>        
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the DTO represeting the work item</returns>        
        public com.ibm.team.workitem.rest.dto.WorkItemDTO GetWorkItemById(string workItemId, com.ibm.team.repository.common.ITeamRepository repository, bool? includeAttributes,
            bool? includeLinks, bool? includeApprovals, bool? includeHistory, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParmsGetWorkItem2 parms = new com.ibm.team.workitem.rest.ParmsGetWorkItem2();
            parms.id = workItemId;
            parms.includeAttributes = includeAttributes;
            parms.includeLinks = includeLinks;
            parms.includeApprovals = includeApprovals;
            parms.includeHistory = includeHistory;

            com.ibm.team.workitem.rest.dto.WorkItemDTO result = service.getWorkItemDTO2(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.rest.dto.EditorPresentationDTO GetEditorPresentation(string itemId, com.ibm.team.repository.common.ITeamRepository repository, 
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParmsGetEditorPresentation parms = new com.ibm.team.workitem.rest.ParmsGetEditorPresentation();
            parms.itemId = itemId;

            com.ibm.team.workitem.rest.dto.EditorPresentationDTO result = service.getEditorPresentation(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.rest.dto.EditorPresentationDTO GetEditorPresentation(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, 
            string typeId, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetEditorPresentation parms = new com.ibm.team.workitem.rest.ParmsGetEditorPresentation();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;

            com.ibm.team.workitem.rest.dto.EditorPresentationDTO result = service.getEditorPresentation(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.rest.dto.QuickInformationDTO[] GetQuickInformationPresentation(string configurationId,
            com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetQuickInfoPresentation parms = new com.ibm.team.workitem.rest.ParmsGetQuickInfoPresentation();
            parms.configurationId = configurationId;
            parms.projectAreaItemId = projectArea.DTO.ItemId;

            com.ibm.team.workitem.rest.dto.QuickInformationDTO[] result = service.getQuickInformationPresentation(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve the work item editable properties for the work item.  This includes the set of enumerated values, ".all values," for enumerated attributes.
        /// </summary>
        /// <param name="itemId">the work item's item ID</param>
        /// <param name="repository">the repository</param>
        /// <param name="ids">the set of attribute IDs for which to retrieve values</param>
        /// <param name="typeId">the work item type for resolving the state of data-driven attributes</param>
        /// <param name="ignoreDependencies">whether to ignore data-driven dependencies</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the work item's editable properties</returns>
        public com.ibm.team.workitem.rest.dto.WorkItemEditableProperties GetWorkItemEditableProperties(string itemId, com.ibm.team.repository.common.ITeamRepository repository, 
            string[] ids, string typeId, bool? ignoreDependencies, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParmsGetAllValues parms = new com.ibm.team.workitem.rest.ParmsGetAllValues();
            parms.itemId = itemId;
            parms.ids = ids;
            parms.typeId = typeId;
            parms.ignoreDependencies = ignoreDependencies;
            // This overload never asks for archived tags or iterations. Callers cannot override
            // that here.
            parms.includeArchived = false;

            com.ibm.team.workitem.rest.dto.WorkItemEditableProperties result = service.getWorkItemEditableProperties(parms, monitor);

            return result;
        }


         /// <summary>
        /// Retrieve the work item editable properties for the work item.  This includes the set of enumerated values, ".all values," for enumerated attributes.
        /// </summary>
        /// <param name="projectArea">the projoect area for the work item</param>
        /// <param name="ids">the set of attribute IDs for which to retrieve values</param>
        /// <param name="typeId">the work item type for resolving the state of data-driven attributes</param>
        /// <param name="ignoreDependencies">whether to ignore data-driven dependencies</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the work item's editable properties</returns>
        public com.ibm.team.workitem.rest.dto.WorkItemEditableProperties GetWorkItemEditableProperties(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, 
            string[] ids, string typeId, bool? ignoreDependencies, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetAllValues parms = new com.ibm.team.workitem.rest.ParmsGetAllValues();
            // newWorkItem is sent as the string "true", not a bool. It marks the request as being
            // for an unsaved work item of the project area, since no itemId is set.
            parms.newWorkItem = "true";
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.ids = ids;
            parms.typeId = typeId;
            parms.ignoreDependencies = ignoreDependencies;
            parms.includeArchived = false;

            com.ibm.team.workitem.rest.dto.WorkItemEditableProperties result = service.getWorkItemEditableProperties(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve all values for the work item's attributes.
        /// </summary>
        /// <param name="itemId">the work item's item ID</param>
        /// <param name="repository">the repository</param>
        /// <param name="ids">the attribute set for which to retrieve all values</param>
        /// <param name="ignoreDependencies">whether or not to ignore data-driven dependencies</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the attributes and their values for the work item</returns>
        public com.ibm.team.workitem.rest.dto.UIItemSetDTO[] GetAllValues(string itemId, com.ibm.team.repository.common.ITeamRepository repository, 
                string[] ids, bool? ignoreDependencies, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParmsGetAllValues parms = new com.ibm.team.workitem.rest.ParmsGetAllValues();
            parms.itemId = itemId;
            parms.ids = ids;
            parms.ignoreDependencies = ignoreDependencies;

            com.ibm.team.workitem.rest.dto.UIItemSetDTO[] result = service.getAllValues(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve all values for the work item's attributes.
        /// </summary>
        /// <param name="projectArea">the project area</param>
        /// <param name="ids">the attribute set for which to retrieve all values</param>
        /// <param name="ignoreDependencies">whether or not to ignore data-driven dependencies</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the attributes and their values for the work item</returns>
        public com.ibm.team.workitem.rest.dto.UIItemSetDTO[] GetAllValues(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string typeId,
                string[] ids, bool? ignoreDependencies, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetAllValues parms = new com.ibm.team.workitem.rest.ParmsGetAllValues();
            parms.newWorkItem = "true";
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;
            parms.ids = ids;
            parms.ignoreDependencies = ignoreDependencies;
            parms.includeArchived = false; // Don't fetch archived tags or iterations by default

            com.ibm.team.workitem.rest.dto.UIItemSetDTO[] result = service.getAllValues(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve all values for the work item's attributes.
        /// </summary>
        /// <param name="projectArea">the project area</param>
        /// <param name="ids">the attribute set for which to retrieve all values</param>
        /// <param name="ignoreDependencies">whether or not to ignore data-driven dependencies</param>
        /// <param name="showArchived">whether or not to show archived tags or iterations</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the attributes and their values for the work item</returns>
        public com.ibm.team.workitem.rest.dto.UIItemSetDTO[] GetAllValues(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string typeId,
                string[] ids, bool? ignoreDependencies, bool? showArchived, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetAllValues parms = new com.ibm.team.workitem.rest.ParmsGetAllValues();
            parms.newWorkItem = "true";
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;
            parms.ids = ids;
            parms.ignoreDependencies = ignoreDependencies;
            parms.includeArchived = showArchived;

            com.ibm.team.workitem.rest.dto.UIItemSetDTO[] result = service.getAllValues(parms, monitor);

            return result;
        }

        /// <summary>
        /// Convert an attribute's value based on the work item context to obtain the value's display name.
        /// </summary>
        /// <param name="itemId">the work item's item ID</param>
        /// <param name="repository">the repository</param>
        /// <param name="attributeName">the attribute for which to retrieve the value's display name</param>
        /// <param name="categoryItemId">the work item's category for data-driven state resolution</param>
        /// <param name="intervalItemId">the work item's interval for data-driven state resolution</param>
        /// <param name="status">the work item's state for data-driven state resolution</param>
        /// <param name="actionId">the work item's action for data-driven sate resolution</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the DTO representing the display name of the attribute's value</returns>
        public com.ibm.team.workitem.query.rest.dto.UIItemDTO[] GetValues(string itemId, com.ibm.team.repository.common.ITeamRepository repository,
            string attributeName, string categoryItemId, string intervalItemId, string status, string actionId, 
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParmsGetValues parms = new com.ibm.team.workitem.rest.ParmsGetValues();
            parms.itemId = itemId;
            parms.attributeName = attributeName;
            parms.categoryItemId = categoryItemId;
            parms.intervalItemId = intervalItemId;
            parms.status = status;
            parms.actionId = actionId;

            com.ibm.team.workitem.query.rest.dto.UIItemDTO[] result = service.getValues(parms, monitor);

            return result;
        }

        /// <summary>
        /// Convert an attribute's value based on the work item context to obtain the value's display name.
        /// </summary>
        /// <param name="projectArea">the project area</param>
        /// <param name="typeId">the work item type</param>
        /// <param name="attributeName">the attribute for which to retrieve the value's display name</param>
        /// <param name="categoryItemId">the work item's category for data-driven state resolution</param>
        /// <param name="intervalItemId">the work item's interval for data-driven state resolution</param>
        /// <param name="status">the work item's state for data-driven state resolution</param>
        /// <param name="actionId">the work item's action for data-driven sate resolution</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the DTO representing the display name of the attribute's value</returns>
        public com.ibm.team.workitem.query.rest.dto.UIItemDTO[] GetValues(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string typeId,
            string attributeName, string categoryItemId, string intervalItemId, string status, string actionId, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetValues parms = new com.ibm.team.workitem.rest.ParmsGetValues();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;
            parms.attributeName = attributeName;
            parms.categoryItemId = categoryItemId;
            parms.intervalItemId = intervalItemId;
            parms.status = status;
            parms.actionId = actionId;

            com.ibm.team.workitem.query.rest.dto.UIItemDTO[] result = service.getValues(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.query.rest.dto.UIItemDTO[] GetValues(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string typeId,
            string attributeName, string[] attributeIdentifiers, string[] attributeValues, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetValues parms = new com.ibm.team.workitem.rest.ParmsGetValues();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;
            parms.attributeName = attributeName;
            parms.attributeIdentifiers = attributeIdentifiers;
            parms.attributeValues = attributeValues;
            parms.includeArchived = false; // Don't fetch archived tags or iterations by default

            com.ibm.team.workitem.query.rest.dto.UIItemDTO[] result = service.getValues(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve an enumeration by its ID and the context provided by project area.
        /// </summary>
        /// <param name="enumerationId">the enumeration ID</param>
        /// <param name="projectArea">the project area</param>
        /// <param name="monitor">the progress monitor</param>
        public com.ibm.team.workitem.query.rest.dto.UIItemDTO[] GetEnumerationValues(string enumerationId, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetEnumerationValues parms = new com.ibm.team.workitem.rest.ParmsGetEnumerationValues();
            parms.enumerationId = enumerationId;
            parms.projectAreaItemId = projectArea.DTO.ItemId;

            com.ibm.team.workitem.query.rest.dto.UIItemDTO[] result = service.getEnumerationValues(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve the list of approval states specified in the process or found on approvals in the system.
        /// </summary>
        /// <param name="projectArea">the project area</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the approval states</returns>
        public com.ibm.team.workitem.query.rest.dto.UIItemDTO[] GetApprovalStates(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsApprovals parms = new com.ibm.team.workitem.rest.ParmsApprovals();
            parms.projectAreaItemId = projectArea.DTO.ItemId;

            com.ibm.team.workitem.query.rest.dto.UIItemDTO[] result = service.getApprovalStates(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve the set of approval types in the system.
        /// </summary>
        /// <param name="projectArea">the project area</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the approval types</returns>
        public com.ibm.team.workitem.query.rest.dto.UIItemDTO[] GetApprovalTypes(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsApprovals parms = new com.ibm.team.workitem.rest.ParmsApprovals();
            parms.projectAreaItemId = projectArea.DTO.ItemId;

            com.ibm.team.workitem.query.rest.dto.UIItemDTO[] result = service.getApprovalTypes(parms, monitor);

            return result;
        }

        /// <summary>
        /// Save a work item.
        /// </summary>
        /// <param name="itemId">the item ID of the work item to save</param>
        /// <param name="stateId">the state ID of the work item to save</param>
        /// <param name="repository">the repository</param>
        /// <param name="attributeIdentifiers">the set of attributes to save</param>
        /// <param name="attributeValues">the given atrtibutes' values, in the same order as the identifiers</param>
        /// <param name="updateApprovals">the approvals to save for the work item</param>
        /// <param name="updateLinks">the links to save for the work item</param>
        /// <param name="action">the action to invoke for the work itme</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the operation report generated by the server</returns>
        public com.ibm.team.workitem.rest.dto.OperationReportDTO SaveWorkItem(string itemId, string stateId, com.ibm.team.repository.common.ITeamRepository repository,
            string[] attributeIdentifiers, string[] attributeValues, string[] updateApprovals, string[] updateLinks, string action, 
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            // This is the same as the overload below with no additional save parameters.
            return SaveWorkItem(itemId, stateId, repository, attributeIdentifiers, attributeValues, null, updateApprovals, updateLinks, action, monitor);
        }

        public com.ibm.team.workitem.rest.dto.OperationReportDTO SaveWorkItem(string itemId, string stateId, com.ibm.team.repository.common.ITeamRepository repository,
            string[] attributeIdentifiers, string[] attributeValues, string[] additionalSaveParams, string[] updateApprovals, string[] updateLinks, string action, 
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParmsPostWorkItem2 parms = new com.ibm.team.workitem.rest.ParmsPostWorkItem2();
            parms.itemId = itemId;
            parms.stateId = stateId;
            parms.attributeIdentifiers = attributeIdentifiers;
            parms.attributeValues = attributeValues;
            parms.updateApprovals = updateApprovals;
            parms.updateLinks = updateLinks;
            // HTML sanitizing is requested on every save. No overload lets a caller turn it off.
            parms.sanitizeHTML = true;
            parms.action = action;

            // A null or empty array leaves additionalSaveParameters unset rather than sending an
            // empty list.
            if (additionalSaveParams != null && additionalSaveParams.Length > 0) {
                parms.additionalSaveParameters = additionalSaveParams;
            }

            com.ibm.team.workitem.rest.dto.OperationReportDTO result = service.postWorkItem2(parms, monitor);

            return result;
        }

        /// <summary>
        /// Save a work item.
        /// </summary>
        /// <param name="projectArea">the project area</param>
        /// <param name="typeId">the type ID of the work item to save</param>
        /// <param name="itemId">the item ID of the work item to save</param>
        /// <param name="attributeIdentifiers">the set of attributes to save</param>
        /// <param name="attributeValues">the given atrtibutes' values, in the same order as the identifiers</param>
        /// <param name="updateApprovals">the approvals to save for the work item</param>
        /// <param name="updateLinks">the links to save for the work item</param>
        /// <param name="action">the action to invoke for the work itme</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the operation report generated by the server</returns>
        public com.ibm.team.workitem.rest.dto.OperationReportDTO SaveWorkItem(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string typeId, string itemId,
            string[] attributeIdentifiers, string[] attributeValues, string[] updateApprovals, string[] updateLinks, string action, 
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            return SaveWorkItem(projectArea, typeId, itemId, attributeIdentifiers, attributeValues, null, updateApprovals, updateLinks, action, monitor);
        }

        public com.ibm.team.workitem.rest.dto.OperationReportDTO SaveWorkItem(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string typeId, string itemId,
            string[] attributeIdentifiers, string[] attributeValues, string[] additionalSaveParams, string[] updateApprovals, string[] updateLinks, string action,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsPostWorkItem2 parms = new com.ibm.team.workitem.rest.ParmsPostWorkItem2();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.itemId = itemId;

            // Search for Type and Attribute values in types and attributes list, don't assume entry 0
            List<string> typesList = new List<string>(attributeIdentifiers);
            // Both list constructors throw ArgumentNullException when attributeIdentifiers or
            // attributeValues is null. The copies also keep the caller's arrays unchanged when
            // workItemType is inserted below.
            List<string> attributesList = new List<string>(attributeValues);

            // The type is only injected when typeId is not null and at least one identifier was
            // given. With an empty identifier array, a non-null typeId is dropped and no
            // workItemType is sent.
            if (typeId != null && typesList.Count > 0) {
                bool update = false;
                foreach (string type in typesList) {
                    // An existing workItemType entry has its value replaced in place, at the same
                    // index. The values list must be at least as long as the identifiers,
                    // otherwise the assignment throws ArgumentOutOfRangeException. A null
                    // identifier throws on Equals.
                    if (type.Equals("workItemType")) {
                        int index = typesList.IndexOf(type);
                        attributesList[index] = typeId;
                        update = true;
                        break;
                    }
                }

                // The pair is appended to both lists together so the identifiers and values stay
                // parallel. For example, identifiers ["summary"] and values ["x"] with typeId
                // "defect" become ["summary","workItemType"] and ["x","defect"].
                if (!update) {
                    typesList.Add("workItemType");
                    attributesList.Add(typeId);
                }
            }

            parms.attributeIdentifiers = typesList.ToArray();
            parms.attributeValues = attributesList.ToArray();
            parms.updateApprovals = updateApprovals;
            parms.updateLinks = updateLinks;
            parms.sanitizeHTML = true;
            parms.action = action;

            if (additionalSaveParams != null && additionalSaveParams.Length > 0) {
                parms.additionalSaveParameters = additionalSaveParams;
            }

            com.ibm.team.workitem.rest.dto.OperationReportDTO result = service.postWorkItem2(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.rest.dto.OperationReportDTO[] BulkEditWorkItems(string[] itemIds, string[] attributeIds, string[] attributeValues,
            com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            // The task label stays empty when attributeIds is null or empty.
            string task = string.Empty;
            if (attributeIds != null && attributeIds.Length > 0) {
                if (attributeIds.Length == 1) {
                    task = string.Format(com.ibm.team.workitem.client.resources.WorkItemClientResources.CHANGE_WORK_ITEM_ATTRIBUTE_OPERATION, attributeIds[0]);
                } else {
                    string attrNames = string.Empty;
                    // All names but the last are formatted with ID_NAME and the last with
                    // LAST_ID_NAME, then joined. For ["a","b","c"] that is ID_NAME(a) + ID_NAME(b)
                    // + LAST_ID_NAME(c).
                    for (int i = 0; i < attributeIds.Length; i++) {
                        if (i < attributeIds.Length - 1) {
                            attrNames += string.Format(com.ibm.team.workitem.client.resources.WorkItemClientResources.ID_NAME, attributeIds[i]);
                        } else {
                            attrNames += string.Format(com.ibm.team.workitem.client.resources.WorkItemClientResources.LAST_ID_NAME, attributeIds[i]);
                        }

                        // The task is reformatted on every pass, but only the value after the last
                        // pass is used, once attrNames holds every name.
                        task = string.Format(com.ibm.team.workitem.client.resources.WorkItemClientResources.CHANGE_MULTIPLE_WORK_ITEM_ATTRIBUTES, attrNames);
                    }
                }
            }

            // The monitor returned by BeginWork replaces the caller's one and is the one passed to
            // the server call. The finally block ends it even when the call throws.
            monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, task, 100);

            try {
                com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

                com.ibm.team.workitem.rest.ParmsBulkUpdate parms = new com.ibm.team.workitem.rest.ParmsBulkUpdate();
                parms.itemIds = itemIds;
                parms.attributeIdentifiers = attributeIds;
                parms.attributeValues = attributeValues;

                com.ibm.team.workitem.rest.dto.OperationReportDTO[] result = service.postBulkChangeWorkItems(parms, monitor);

                return result;
            } finally {
                com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.Done(monitor);
            }
        }

        /// <summary>
        /// Retrieve a list of contributors matching the provided constraints.
        /// </summary>
        /// <param name="startIndex">where to start in the sorted list of available contributors</param>
        /// <param name="nameFilter">the name from which to match against contributors' full names</param>
        /// <param name="count">the number of results to return</param>
        /// <param name="repository">the repository</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the set of contributors</returns>
        public com.ibm.team.workitem.rest.dto.ContributorDTO[] GetContributors(int? startIndex, string nameFilter,
            int? count, com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParmsGetContributors parms = new com.ibm.team.workitem.rest.ParmsGetContributors();
            parms.startIndex = startIndex;
            parms.nameFilter = nameFilter;
            parms.count = count;

            com.ibm.team.workitem.rest.dto.ContributorDTO[] result = service.getContributors(parms, monitor);

            return result;

        }

        /// <summary>
        /// Retrieve a list of contributors which are team members of the provided project area.
        /// </summary>
        /// <param name="projectArea">the project area</param>
        /// <param name="monitor">the monitor</param>
        /// <returns>the set of contributors</returns>
        public com.ibm.team.workitem.rest.dto.ContributorDTO[] GetTeamMembers(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetTeamMembers parms = new com.ibm.team.workitem.rest.ParmsGetTeamMembers();
            parms.projectAreaItemId = projectArea.DTO.ItemId;

            com.ibm.team.workitem.rest.dto.ContributorDTO[] result = service.getTeamMembers(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve the server timestamp.
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the unique server timestamp</returns>
        public string GetTime(com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            string result = service.getTime(monitor);

            return result;
        }

        /// <summary>
        /// Each work item that is not in a closed state is read, has its Resolve action and
        /// resolution looked up, and is saved with that action. The list holds one report per work
        /// item saved this way.
        /// </summary>
        public List<com.ibm.team.workitem.rest.dto.OperationReportDTO> ResolveWorkItems(List<com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO> workItemSyncDTOs, 
            com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            List<com.ibm.team.workitem.rest.dto.OperationReportDTO> operationReports = new List<com.ibm.team.workitem.rest.dto.OperationReportDTO>();

            // A null or empty list returns an empty list without beginning work on the monitor.
            if (workItemSyncDTOs != null && workItemSyncDTOs.Count > 0) {
                // Four units are reserved per work item: the read, the action lookup, the
                // resolution lookup and the save. For example, 3 items give 12 units. Items that
                // are skipped only consume their first unit.
                int totalMonitorCount = workItemSyncDTOs.Count * 4;
                monitor = com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.workitem.client.resources.WorkItemClientResources.ResolvingWorkItems, totalMonitorCount);

                // Perform resolve operation on each work item found in the list
                try {
                    string action = null;
                    string resolutionValue = null;

                    // Retrieve each work item and resolve
                    foreach (com.ibm.team.filesystem.rest.client.sync.WorkItemSyncDTO workItemSyncDTO in workItemSyncDTOs) {
                        // Both are reset per work item so an action or resolution found for the
                        // previous item is never reused.
                        action = null;
                        resolutionValue = null;

                        // Check for cancellation
                        com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);

                        // Find the work items
                        com.ibm.team.workitem.rest.dto.WorkItemDTO workItemDTO = GetWorkItem(
                                workItemSyncDTO.WorkItemItemId, repository,
                                /* include attributes*/ true,
                                /* include links*/ false,
                                /* include approvals*/ false,
                                /* include history*/ false,
                                monitor);
                        // This unit is counted even when the work item is not found, so skipped
                        // items still advance progress.
                        monitor.Worked(1);

                        // Check for cancellation
                        com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);

                        if (workItemDTO != null) {
                            // Validate the state of the work item
                            if (workItemDTO.Attributes != null && workItemDTO.Attributes.Length > 0) {
                                string stateGroup = null;
                                foreach (com.ibm.team.workitem.rest.dto.AttributeEntry attributeEntry in workItemDTO.Attributes) {
                                    string key = attributeEntry.Key;
                                    object value = attributeEntry.Value;

                                    // Only the first stateGroup entry is read. Its value must be a
                                    // query UIItemDTO, otherwise the cast throws
                                    // InvalidCastException. A null Key throws on Equals.
                                    if (key.Equals("stateGroup")) {
                                        stateGroup = ((com.ibm.team.workitem.query.rest.dto.UIItemDTO)value).Id;
                                        break;
                                    }
                                }

                                // The comparison is by string value. A work item without a
                                // stateGroup attribute keeps stateGroup null and is treated as
                                // open, so it is resolved.
                                if (stateGroup != com.ibm.team.workitem.common.workflow.WorkFlowInfo.CLOSED_STATES.ToString()) {
                                    // Find the Resolve action, this is not static and needs to be determined
                                    com.ibm.team.workitem.rest.dto.WorkItemEditableProperties editableProperties = GetWorkItemEditableProperties(
                                            workItemDTO.ItemId, repository, new string[] { "actionValues" },
                                            /* type id */ null, /* ignore dependencies */ null, monitor);

                                    // The Resolve action is found by comparing each label with the
                                    // localized Resolve resource. If no label matches, or the
                                    // result does not hold exactly one value set, action stays
                                    // null and the save below goes ahead with a null action.
                                    if (editableProperties != null && editableProperties.AllValues != null && editableProperties.AllValues.Length == 1) {
                                        foreach (com.ibm.team.workitem.query.rest.dto.UIItemDTO uiItemDTO in editableProperties.AllValues[0].UiItems) {
                                            if (uiItemDTO.Label.Equals(com.ibm.team.workitem.client.resources.WorkItemClientResources.Resolve)) {
                                                action = uiItemDTO.Id;
                                                break;
                                            }
                                        }
                                    }
                                    monitor.Worked(1);

                                    // Check for cancellation
                                    com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);

                                    // Find the fixed resolution value
                                    com.ibm.team.workitem.query.rest.dto.UIItemDTO[] resolutionValues = GetValues(workItemDTO.ItemId, repository, "internalResolution", null, null, null, action, monitor);
                                    // The resolution values are looked up for the action just
                                    // found, and only the first one is used.
                                    if (resolutionValues != null && resolutionValues.Length > 0) {
                                        resolutionValue = resolutionValues[0].Id; // Assume the first value is the Fixed resolution value
                                    }
                                    monitor.Worked(1);

                                    // Check for cancellation
                                    com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);

                                    // Resolve the work item
                                    com.ibm.team.workitem.rest.dto.OperationReportDTO operationReportDTO = SaveWorkItem(
                                            workItemDTO.ItemId,
                                            workItemDTO.StateId,
                                            repository,
                                            new string[] { "internalResolution" },
                                            new string[] { resolutionValue ?? "0" }, // Just in case the enumeration is ever changed
                                            null, null, null, action, monitor);
                                    // The operation report is collected whatever it says. A failed
                                    // save does not stop the remaining work items.
                                    monitor.Worked(1);

                                    // Check for cancellation
                                    com.ibm.team.foundation.core.operationrunner.ProgressMonitorUtil.CheckCancel(monitor);

                                    // Add the operation report to the list
                                    operationReports.Add(operationReportDTO);
                                }
                            }
                        }
                    }
                } finally {
                    // This ends the monitor returned by BeginWork, also when a cancel check or
                    // server call throws. In that case reports already collected are not returned.
                    monitor.Done();
                }
            }
            // The result can be shorter than the input: missing, attribute-less and closed work
            // items add no report.
            return operationReports;
        }

        public com.ibm.team.workitem.query.rest.dto.AttributeDTO[] GetAttributeTree(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string filter, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetAttributes parms = new com.ibm.team.workitem.rest.ParmsGetAttributes();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.filter = filter;

            com.ibm.team.workitem.query.rest.dto.AttributeDTO[] result = service.getAttributes(parms, monitor);

            return result;
        }

        /// <summary>
        /// Retrieve the link types in the system, across project areas.
        /// </summary>
        /// <param name="repository">the repository</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the set of link types</returns>
        public com.ibm.team.workitem.rest.dto.LinkTypeDTO[] GetLinkTypes(com.ibm.team.repository.common.ITeamRepository repository,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.dto.LinkTypeDTO[] result = service.getLinkTypes(monitor);

            return result;
        }

        /// <summary>
        /// Retrieve the link types for the given project area.
        /// </summary>
        /// <param name="projectArea">the project area</param>
        /// <param name="monitor">the progress monitor</param>
        /// <returns>the set of link types</returns>
        public com.ibm.team.workitem.rest.dto.LinkTypeDTO[] GetLinkTypesForProject(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, 
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetLinkTypes parms = new com.ibm.team.workitem.rest.ParmsGetLinkTypes();
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            // Links come back with relative URIs, the same choice as GetWorkItemAttributes.
            parms.absoluteURIs = false;

            com.ibm.team.workitem.rest.dto.LinkTypeDTO[] result = service.getLinkTypesForProject(parms, monitor);

            return result;
        }

        public com.ibm.team.tpt.rest.items.UIItemDTO[] GetWorkItemTimeLines(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            // Time codes come from the TPT service, not the work item service. The result is the
            // tpt UIItemDTO type, not the query one.
            com.ibm.team.workitem.rest.ITptRestService itptService = GetITptService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGet parms = new com.ibm.team.workitem.rest.ParmsGet();
            parms.projectAreaItemId = projectArea.DTO.ItemId;

            com.ibm.team.tpt.rest.items.UIItemDTO[] result = itptService.getProjectAreaTimecodeList(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.rest.dto.WikiDTO GetHtmlSourceForWikiSource(string wikiSource, com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParamsPostWikiSource parms = new com.ibm.team.workitem.rest.ParamsPostWikiSource();
            parms.wikiSource = wikiSource;

            com.ibm.team.workitem.rest.dto.WikiDTO result = service.postWikiSource(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.valueset.rest.dto.ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            // Value sets come from a separate value set service of the same repository.
            com.ibm.team.workitem.rest.IValueSetRestService service = GetValueSetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParametersGetValueSet parms = new com.ibm.team.workitem.rest.ParametersGetValueSet();
            parms.attributeId = attributeId;

            // A null or empty itemId leaves the parameter unset, so the value set is resolved from
            // the project area and typeId alone.
            if (!string.IsNullOrEmpty(itemId)) {
                parms.itemId = itemId;
            }

            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;

            com.ibm.team.workitem.valueset.rest.dto.ValueSetDTO result = service.getValueSet(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.valueset.rest.dto.ValueSetDTO getValueSet(string attributeId, string itemId, string typeId, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string filter,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IValueSetRestService service = GetValueSetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParametersGetValueSet parms = new com.ibm.team.workitem.rest.ParametersGetValueSet();
            parms.attributeId = attributeId;

            if (!string.IsNullOrEmpty(itemId)) {
                parms.itemId = itemId;
            }

            parms.filter = filter;
            parms.projectAreaItemId = projectArea.DTO.ItemId;
            parms.typeId = typeId;

            com.ibm.team.workitem.valueset.rest.dto.ValueSetDTO result = service.getValueSet(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.query.rest.dto.UIItemDTO[] getIterations(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,
                 com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetIterations parms = new com.ibm.team.workitem.rest.ParmsGetIterations();
            parms.projectAreaItemId = projectArea.DTO.ItemId;

            com.ibm.team.workitem.query.rest.dto.UIItemDTO[] result = service.getIterations(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.rest.dto.WorkItemDTO GetWorkItemAttributes(string workItem_ItemId, string workItemId, com.ibm.team.repository.common.ITeamRepository repository,
            string[] attributeIds, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(repository);

            com.ibm.team.workitem.rest.ParmsGetWorkItem2 parms = new com.ibm.team.workitem.rest.ParmsGetWorkItem2();

            // With neither ID given, null is returned without any server request; the service
            // lookup above has already run. When both are given, only the item ID is sent.
            if (string.IsNullOrEmpty(workItem_ItemId) && string.IsNullOrEmpty(workItemId)) {
                return null;
            }

            if (!string.IsNullOrEmpty(workItem_ItemId)) {
                parms.itemId = workItem_ItemId;
            }
            else {
                parms.id = workItemId;
            }

            // Only the listed attributes are asked for, without links, approvals or history.
            parms.attributes = attributeIds;
            parms.includeAttributes = true;
            parms.includeLinks = false;
            parms.includeApprovals = false;
            parms.includeHistory = false;
            parms.absoluteURIs = false;

            com.ibm.team.workitem.rest.dto.WorkItemDTO result = service.getWorkItemDTO2(parms, monitor);

            return result;
        }

        public com.ibm.team.workitem.rest.dto.WorkItemCategoryDTO[] getWorkItemCategories(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,
            com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {

            if (projectArea == null) {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }

            com.ibm.team.workitem.rest.IWorkItemRestService service = GetService(projectArea.Parent);

            com.ibm.team.workitem.rest.ParmsGetWorkItemCategories parms = new com.ibm.team.workitem.rest.ParmsGetWorkItemCategories();
            parms.projectAreaItemId = projectArea.DTO.ItemId;

            com.ibm.team.workitem.rest.dto.WorkItemCategoryDTO[] result = service.getWorkItemCategories(parms, monitor);

            return result;
        }
    }
}
