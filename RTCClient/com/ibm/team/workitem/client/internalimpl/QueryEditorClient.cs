/*
 * Query-editor requests are forwarded to a modeled REST service through one shared client
 * instance. Each public method resolves the service for a repository through GetService, fills a
 * fresh parameters object, and returns the DTO from a single service call made with the caller's
 * progress monitor. No state is kept beyond the shared instance, so calls need no particular
 * order.
 */
namespace com.ibm.team.workitem.client.internalimpl
{
    
    public class QueryEditorClient :  com.ibm.team.workitem.client.IQueryEditorClient
    {
        /// <summary>
        /// Created once when the type initializes; with the constructor private, DefaultInstance is
        /// the only way to reach an instance.
        /// </summary>
        private static readonly QueryEditorClient instance = new QueryEditorClient();
        
        private QueryEditorClient()
        {
        }
        
        public static QueryEditorClient DefaultInstance
        {
            get
            {
                return instance;
            }
        }
        
        /// <summary>
        /// Looks the service up again on every call instead of holding it in a field, so each
        /// request goes to the repository that was passed in.
        /// </summary>
        private static com.ibm.team.workitem.rest.IQueryEditorRestService GetService(com.ibm.team.repository.common.ITeamRepository repository)
        {
            com.ibm.team.repository.service.rest.ServiceInterfaceManager serviceInterfaceManager = com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.workitem.rest.IQueryEditorRestService service = serviceInterfaceManager.GetModeledRestServiceInterface<com.ibm.team.workitem.rest.IQueryEditorRestService>();
            return service;
        }
        
        public com.ibm.team.workitem.query.rest.dto.EditableQueryDTO GetEditableQuery(string queryItemId, com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            com.ibm.team.workitem.rest.IQueryEditorRestService service = GetService(repository);
            com.ibm.team.workitem.rest.ParametersGetEditableQuery parameters = new com.ibm.team.workitem.rest.ParametersGetEditableQuery();
            parameters.itemId = queryItemId;
            // The query item id goes through unchanged, and the DTO is returned without further
            // processing.
            return service.getEditableQuery(parameters, monitor);
        }
        
        public com.ibm.team.workitem.query.rest.dto.TreeDTO GetAttributeTree(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            // Checked before projectArea.Parent is read, so a null project area raises an
            // ArgumentException naming "projectArea" rather than a NullReferenceException.
            if ((projectArea == null))
            {
                throw new System.ArgumentException(com.ibm.team.workitem.client.resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
            }
            com.ibm.team.workitem.rest.IQueryEditorRestService service = GetService(projectArea.Parent);
            com.ibm.team.workitem.rest.ParametersGetAttributeTree parameters = new com.ibm.team.workitem.rest.ParametersGetAttributeTree();
            // The project area's DTO is cast to RepoItemDTO to read its item id; a DTO of any
            // other type makes the cast throw InvalidCastException.
            parameters.projectAreaItemId = ((com.ibm.team.vs.@internal.service.dto.RepoItemDTO)(projectArea.DTO)).ItemId;
            parameters.queryType = WorkItemClientConstants.WORK_ITEM_QUERY;
            return service.getAttributeTree(parameters, monitor);
        }
        
        public com.ibm.team.workitem.query.rest.dto.PresentationDTO GetPresentation(string attributeIdentifier, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
        {
            com.ibm.team.workitem.rest.IQueryEditorRestService service = GetService(projectArea.Parent);
            com.ibm.team.workitem.rest.ParametersGetPresentation parameters = new com.ibm.team.workitem.rest.ParametersGetPresentation();
            parameters.attributeIdentifier = attributeIdentifier;
            parameters.projectAreaItemId = ((com.ibm.team.vs.@internal.service.dto.RepoItemDTO)(projectArea.DTO)).ItemId;
            // GetAttributeTree uses the same fixed work-item query type, so the attribute tree and
            // presentations are requested for the same kind of query.
            parameters.queryType = WorkItemClientConstants.WORK_ITEM_QUERY;
            return service.getPresentation(parameters, monitor);
        }
    }
}
