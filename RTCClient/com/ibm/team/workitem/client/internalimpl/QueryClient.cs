/*
 * Turns client calls about work item queries into parameter objects for a query REST service, and
 * returns the DTOs or result pages the service sends back. Every request first gets the service
 * for a repository through GetService, either from a repository argument or from
 * projectArea.Parent. It then fills a new Parms object, with flags fixed per method, and makes one
 * call on that service. The class keeps no per-call state, so the one shared instance can be used
 * for any repository. The GetResults overloads also read the logged-in contributor and the
 * connected project areas before searching.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.rest.dto;
using JSONObject = com.ibm.team.foundation.json.JSONObject;

namespace com.ibm.team.workitem.client.internalimpl
{
	public class QueryClient : IQueryClient {
		/// <summary>
		/// The single instance, built once in the static constructor. The private constructor means
		/// DefaultInstance is the only way to get one, and the class has no instance fields that
		/// calls could share.
		/// </summary>
		private static readonly QueryClient instance;

		static QueryClient()
		{
			instance = new QueryClient();
		}

		private QueryClient() {}

		public static QueryClient DefaultInstance
		{
			get { return instance; }
		}

		/// <summary>
		/// Looks up the service interface manager for the given repository on the proxy's default
		/// instance, then asks it for the modeled IQueryRestService. Nothing is cached here, so
		/// every public method resolves the service again for its own repository.
		/// </summary>
		private static IQueryRestService GetService(com.ibm.team.repository.common.ITeamRepository repository) {
			com.ibm.team.repository.service.rest.ServiceInterfaceManager serviceMgr = 
				com.ibm.team.repository.service.rest.internalimpl.RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
			IQueryRestService service = serviceMgr.GetModeledRestServiceInterface<IQueryRestService>();
			return service;
		}

		/// <summary>
		/// Sends a getQuery request that carries only the project area item id, with count and
		/// expression included; neither itemId nor id is set. A null project area is not checked
		/// here, so the first access to projectArea.Parent throws NullReferenceException.
		/// </summary>
		public QueryDTO CreateQuery(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetQuery parms = new ParmsGetQuery();
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.includeCount = true;
			parms.includeExpression = true;
			
			QueryDTO dto = service.getQuery(parms, monitor);
			return dto;
		}
		
		/// <summary>
		/// Uses ProjectAreaParameterWrapper instead of ParmsGetQuery. It asks for the count but
		/// sets no expression flag, unlike CreateQuery.
		/// </summary>
		public QueryDTO GetDefaultQuery(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet,"projectArea");
			}
			
			IQueryRestService service = GetService(projectArea.Parent);
			
			ProjectAreaParameterWrapper parms = new ProjectAreaParameterWrapper();
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.includeCount = true;
			
			QueryDTO dto = service.getDefaultQuery(parms, monitor);
			return dto;
		}

		/// <summary>
		/// Looks a query up by its item id against a repository alone. No project area is sent, and
		/// both count and expression are requested.
		/// </summary>
		public QueryDTO GetQuery(string queryItemId, com.ibm.team.repository.common.ITeamRepository repository,com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			IQueryRestService service = GetService(repository);
			
			ParmsGetQuery parms = new ParmsGetQuery();
			parms.itemId = queryItemId;
			parms.includeCount = true;
			parms.includeExpression = true;
			
			QueryDTO dto = service.getQuery(parms, monitor);
			return dto;
		}
		
		/// <summary>
		/// This overload adds the project area to the item id lookup. It sets includeCount to false
		/// and leaves includeExpression as ParmsGetQuery was constructed.
		/// </summary>
		public QueryDTO GetQuery(string queryItemId, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}
			
			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetQuery parms = new ParmsGetQuery();
			parms.itemId = queryItemId;
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.includeCount = false;
			
			QueryDTO dto = service.getQuery(parms, null);
			return dto;
		}
		
		/// <summary>
		/// Fills the id field rather than itemId, together with the project area item id, so the
		/// lookup goes by query id within that project area.
		/// </summary>
		public QueryDTO GetQueryById(string id, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}
			
			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetQuery parms = new ParmsGetQuery();
			parms.id = id;
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.includeCount = true;
			parms.includeExpression = true;
			
			QueryDTO dto = service.getQuery(parms, null);
			return dto;
		}
		
		/// <summary>
		/// Copies the caller's array element by element into a new itemIds array, so later changes
		/// to the caller's array do not touch the request. A null queryItemIds throws at .Length.
		/// </summary>
		public QueryDTO[] GetQueries(string[] queryItemIds, com.ibm.team.repository.common.ITeamRepository repository,com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			IQueryRestService service = GetService(repository);
			
			ParmsGetQueries parms = new ParmsGetQueries();
			// For an empty input array, itemIds keeps whatever value ParmsGetQueries was
			// constructed with, and no zero-length array is assigned. For example, {"a","b"} gives
			// an itemIds array of length 2 in the same order.
			if (queryItemIds.Length > 0) {
				parms.itemIds = new string[queryItemIds.Length];
				for (int i = 0; i < queryItemIds.Length; i++) {
					parms.itemIds[i] = queryItemIds[i];
				}
			}
			parms.includeCount = true;
			parms.includeExpression = true;
			
			QueryDTO[] dtos = service.getQueries(parms, monitor);
			return dtos;
		}
		
		/// <summary>
		/// Follows the same copy pattern as GetQueries, but fills ids instead of itemIds and scopes
		/// the request to the project area. The count is turned off while the expression is kept.
		/// </summary>
		public QueryDTO[] GetQueriesByIds(string[] ids, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}

			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetQueries parms = new ParmsGetQueries();
			if (ids.Length > 0) {
				parms.ids = new string[ids.Length];
				for (int i = 0;i < ids.Length; i++) {
					parms.ids[i] = ids[i];
				}
			}
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.includeCount = false;
			parms.includeExpression = true;
			
			QueryDTO[] dtos = service.getQueries(parms, monitor);
			return dtos;
		}
		
		/// <summary>
		/// Sends the owner's item id and the project area item id unchanged; no count or expression
		/// flags are set on ParmsGetQueriesForOwner.
		/// </summary>
		public QueryDTO[] GetQueriesForOwner(string ownerItemId, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) 
		{
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}
			
			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetQueriesForOwner parms = new ParmsGetQueriesForOwner();
			parms.ownerItemId = ownerItemId;
			parms.projectAreaItemId = projectArea.DTO.ItemId;			
			
			QueryDTO[] dtos = service.getQueriesForOwner(parms, monitor);
			return dtos;
		}
		
		public QueryDTO[] GetQueriesForLoggedInContributor(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}

			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetQueriesForOwner parms = new ParmsGetQueriesForOwner();
			// The literal "current" is sent as the owner item id in place of a real item id. This
			// differs from GetResults, which reads the contributor on the client side.
			parms.ownerItemId = "current";
			parms.projectAreaItemId = projectArea.DTO.ItemId;			
			
			QueryDTO[] dtos = service.getQueriesForOwner(parms, monitor);
			return dtos;
		}
		
		/// <summary>
		/// Passes scope and includeParentScopes through unchanged, nulls included, and forces
		/// includeCount to false. scopeItemId and suppressCrossRepoQueries stay as
		/// ParmsGetScopedQueries was constructed.
		/// </summary>
		public ScopedQueriesDTO[] GetScopedQueries(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, int? scope, bool? includeParentScopes, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}	
			
			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetScopedQueries parms = new ParmsGetScopedQueries();
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.scope = scope;
			parms.includeParentScopes = includeParentScopes;
			parms.includeCount = false;
			
			ScopedQueriesDTO[] dtos = service.getScopedQueries(parms, monitor);
			return dtos;
		}

		/// <summary>
		/// This overload also lets the caller set includeCount and scopeItemId, and it sets
		/// suppressCrossRepoQueries to false explicitly.
		/// </summary>
		public ScopedQueriesDTO[] GetScopedQueries(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, int? scope, bool? includeCount, string scopeItemId, bool? includeParentScopes, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}	
			
			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetScopedQueries parms = new ParmsGetScopedQueries();
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.scope = scope;
			parms.scopeItemId = scopeItemId;
			parms.includeParentScopes = includeParentScopes;
			parms.includeCount = includeCount;
			parms.suppressCrossRepoQueries = false;
			
			ScopedQueriesDTO[] dtos = service.getScopedQueries(parms, monitor);
			return dtos;
		}		
		
		/// <summary>
		/// Fixes the scope to WorkItemClientConstants.SCOPE_TEAM_AREA and uses the team area item
		/// id as the scope item. Only includeParentScopes is left to the caller.
		/// </summary>
		public ScopedQueriesDTO[] GetScopedQueriesForTeamArea(com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string teamAreaItemId,bool? includeParentScopes, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}	
			
			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetScopedQueries parms = new ParmsGetScopedQueries();
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.scope = WorkItemClientConstants.SCOPE_TEAM_AREA;
			parms.scopeItemId = teamAreaItemId;
			parms.includeParentScopes = includeParentScopes;
			parms.includeCount = false;
			
			ScopedQueriesDTO[] dtos =service.getScopedQueries(parms, monitor);
			return dtos;
		}
		
		/// <summary>
		/// Delegates with null columnIdentifiers, so the columns sent are whatever the service
		/// picks when none are given.
		/// </summary>
		public ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, string queryItemId, com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			return PostGetResultSetByQueryItemId(startIndex, maxResults, queryItemId, null, repository, monitor);
		}
		
		/// <summary>
		/// startIndex and maxResults go to the service unchecked, giving the paging window. For
		/// example, 50 and 25 ask for the page that starts at index 50 with at most 25 rows.
		/// </summary>
		public ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, string queryItemId, string[] columnIdentifiers, com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			IQueryRestService service = GetService(repository);
			ParmsGetResultSet parms = new ParmsGetResultSet();
			parms.startIndex = startIndex;
			parms.maxResults = maxResults;
			parms.itemId = queryItemId;
			parms.columnIdentifiers = columnIdentifiers;
						
			ResultSetDTO resultSet = service.postGetResultSet(parms, monitor);
			return resultSet;
		}
		
		/// <summary>
		/// Selects the query by id rather than item id and adds the project area item id. No column
		/// list is sent.
		/// </summary>
		public ResultSetDTO PostGetResultSetByQueryId(int startIndex, int maxResults, string queryId, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}
			IQueryRestService service = GetService(projectArea.Parent);
			ParmsGetResultSet parms = new ParmsGetResultSet();
			parms.startIndex = startIndex;
			parms.maxResults = maxResults;
			parms.id = queryId;
			parms.projectAreaItemId = projectArea.DTO.ItemId;
						
			ResultSetDTO resultSet = service.postGetResultSet(parms, monitor);
			return resultSet;
		}

		/// <summary>
		/// Sends the expression as JSON text built with ToString(), so a null jsonExpression throws
		/// NullReferenceException before any request is made. The column, sort column and sort
		/// direction arrays are forwarded as given, with no check that their lengths agree.
		/// </summary>
		public ResultSetDTO PostGetResultSetByJsonExpression(int startIndex, int maxResults, JSONObject jsonExpression, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string[] columnIds, string[] sortColumns, string[] sortDirections, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}

			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetResultSet parms = new ParmsGetResultSet();
			parms.startIndex = startIndex;
			parms.maxResults = maxResults;
			parms.jsonExpression = jsonExpression.ToString();
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.columnIdentifiers = columnIds;
			parms.sortColumns = sortColumns;
			parms.sortDirections = sortDirections;
					
			ResultSetDTO resultSet = service.postGetResultSet(parms, monitor);
			return resultSet;
		}

		/// <summary>
		/// Like the overload above, but it also sends an item id and the parameter values as JSON
		/// text. Both JSON objects must therefore be non-null.
		/// </summary>
		public ResultSetDTO PostGetResultSetByJsonExpression(int startIndex, int maxResults, string itemId, JSONObject jsonExpression, JSONObject jsonParameters, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, string[] columnIds, string[] sortColumns, string[] sortDirections, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			if (projectArea == null) {
				throw new ArgumentException(resources.WorkItemClientResources.NoProjectAreaSet, "projectArea");
			}
			
			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsGetResultSet parms = new ParmsGetResultSet();
			parms.startIndex = startIndex;
			parms.maxResults = maxResults;
			parms.jsonExpression = jsonExpression.ToString();
			parms.jsonParameterValues = jsonParameters.ToString();
			parms.projectAreaItemId = projectArea.DTO.ItemId;
			parms.columnIdentifiers = columnIds;
			parms.itemId = itemId;
			parms.sortColumns = sortColumns;
			parms.sortDirections = sortDirections;
					
			ResultSetDTO resultSet = service.postGetResultSet(parms, monitor);
			return resultSet;
		}
		
		/// <summary>
		/// Unlike the other project-area methods, a null project area is not rejected here. It
		/// becomes a null item id and a null repository, which are passed on to the string
		/// overload.
		/// </summary>
		public WorkItemSummaryPage GetResults(int startIndex, int maxResults, string fullText, com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea, bool currentUserOnly, bool includeResolved, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor)
		{
			string projectAreaItemId = (projectArea != null && projectArea.DTO != null) ? projectArea.DTO.ItemId : null;
			com.ibm.team.repository.common.ITeamRepository repo = projectArea != null ? projectArea.Parent : null;
			return GetResults(startIndex, maxResults, fullText, projectAreaItemId, currentUserOnly, 
				includeResolved, repo, monitor);
		}
		
		/// <summary>
		/// A numeric search text is treated as a work item id across all projects, and any other
		/// text becomes a full-text search. Trim runs first, so a null fullText throws
		/// NullReferenceException.
		/// </summary>
		public WorkItemSummaryPage GetResults(int startIndex, int maxResults, string fullText, string projectAreaItemId, bool currentUserOnly, bool includeResolved, com.ibm.team.repository.common.ITeamRepository repo, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			IQueryRestService service = GetService(repo);
			
			ParmsGetResults parms = new ParmsGetResults();
			parms.startIndex = startIndex;
			parms.maxResults = maxResults;
			// If the full text is an Id, then perform the search within all projects as well
			fullText = fullText.Trim();
			int id;
			// int.TryParse accepts surrounding sign characters, so " 1234 " trimmed gives id
			// {1234} and "-5" gives id {-5}. "login bug" fails the parse and takes the full-text
			// branch. In the numeric branch neither fullText nor the caller's project area item id
			// is set.
			if (int.TryParse(fullText, out id)) {
				int?[] ids = new int?[]{id};
				parms.id = ids;
				parms.scopeToProject = false;
			} else {
				parms.fullText = fullText;
				parms.projectAreaItemId = projectAreaItemId;
			}

			
			// The logged-in contributor is fetched from the repository on each call, and its item
			// id restricts results to that owner.
			if (currentUserOnly) {
				com.ibm.team.repository.client.internalimpl.TeamRepositoryClient teamRepositoryClient = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance;
				com.ibm.team.repository.Contributor contributor = teamRepositoryClient.GetCurrentLoggedInContributor(repo);
				parms.ownerItemId = contributor.ItemId;
			}
			// Sets status only when resolved items are excluded; otherwise status stays as
			// ParmsGetResults was constructed.
			if (!includeResolved) {
				parms.status = "incomplete";
			}
			
			// Search within the first connected project area
			List<com.ibm.team.process.common.ProjectAreaWorkingCopy> projectAreas = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetConnectedProjectAreas(repo);
			// Runs after the branch above. A numeric search set no project area item id here, and
			// a text search may have set a null or empty one. In either case the first connected
			// project area's item id is used when any are connected, while a non-empty id from the
			// caller is kept.
			if (projectAreas.Count > 0 && string.IsNullOrEmpty(parms.projectAreaItemId)) {
				parms.projectAreaItemId = projectAreas[0].DTO.ItemId;
			}
			
			WorkItemSummaryPage page = service.getResults(parms, monitor);

			return page; 
		}
		
		/// <summary>
		/// Searches by an explicit list of ids across projects, with no text, owner or status
		/// filter.
		/// </summary>
		public WorkItemSummaryPage GetResults(int startIndex, int maxResults,int?[] idList, com.ibm.team.repository.common.ITeamRepository repo, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			IQueryRestService service = GetService(repo);
			
			ParmsGetResults parms = new ParmsGetResults();
			parms.startIndex = startIndex;
			parms.maxResults = maxResults;
			parms.id = idList;
			parms.scopeToProject = false;

			// Search within the first connected project area
			List<com.ibm.team.process.common.ProjectAreaWorkingCopy> projectAreas = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetConnectedProjectAreas(repo);
			// Unlike the text overload, this one has no earlier project area value to keep. It
			// takes the first connected project area whenever one exists, and otherwise leaves the
			// field unset.
			if (projectAreas.Count > 0) {
				parms.projectAreaItemId = (projectAreas[0]).DTO.ItemId;
			}
						
			WorkItemSummaryPage page = service.getResults(parms, monitor);

			return page;
		}
		
		/// <summary>
		/// The project area serves only to reach its repository; the uuid is the only value sent. A
		/// null project area is not checked and throws NullReferenceException at
		/// projectArea.Parent.
		/// </summary>
		public void PostDeleteQuery(string uuid,com.ibm.team.process.common.ProjectAreaWorkingCopy projectArea,com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor) {
			IQueryRestService service = GetService(projectArea.Parent);
			
			ParmsDeleteQuery parms = new ParmsDeleteQuery();
			parms.uuid = uuid;

			service.postDeleteQuery(parms, monitor);
		}
	}
}
