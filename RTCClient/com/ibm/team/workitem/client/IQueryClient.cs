/*
 * Declares the calls a client makes to list, fetch, create and delete work item queries and to
 * read their results. Lookups go either through an ITeamRepository or a ProjectAreaWorkingCopy,
 * depending on the overload, and every method ends with an IProgressMonitor argument. Result calls
 * return a page chosen by a start index and a maximum count.
 */
using System;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.foundation.json;

namespace com.ibm.team.workitem.client
{
    public interface IQueryClient
    {
        /// <param name="scope">MyQueries:0, TeamQueries:1, SharedQueries:2</param>
        /// <param name="projectArea">required</param>
        /// <param name="monitor">can be null</param>
        ScopedQueriesDTO[] GetScopedQueries(ProjectAreaWorkingCopy projectArea,
            Nullable<int> scope, Nullable<bool> includeParentScopes, IProgressMonitor monitor);

        /// <param name="scope">MyQueries:0, TeamQueries:1, SharedQueries:2</param>
        /// <param name="projectArea">required</param>
        /// <param name="scopeItemId">scope item id, in case of TeamQueries (TeamArea item id) </param>
        /// <param name="monitor">can be null</param>
        ScopedQueriesDTO[] GetScopedQueries(ProjectAreaWorkingCopy projectArea,
            Nullable<int> scope, Nullable<bool> includeCount, String scopeItemId, Nullable<bool> includeParentScopes, IProgressMonitor monitor);

        /// <param name="teamAreaItemId">Parent team area uuid</param>
        /// <param name="projectArea">required</param>
        /// <param name="monitor">can be null</param>
        ScopedQueriesDTO[] GetScopedQueriesForTeamArea(ProjectAreaWorkingCopy projectArea,
            String teamAreaItemId, Nullable<bool> includeParentScopes, IProgressMonitor monitor);


        /// <param name="monitor">can be null</param>
        QueryDTO GetDefaultQuery(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// This overload and the next both take a query item id; this one resolves it against a
        /// repository, the next against a project area.
        /// </summary>
        QueryDTO GetQuery(String queryItemId, ITeamRepository repository, IProgressMonitor monitor);

        QueryDTO GetQuery(String queryItemId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// Takes an id, not an item id, and can only be scoped to a project area.
        /// </summary>
        QueryDTO GetQueryById(String id, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// Batch form of the repository-based lookup by item id, with all results returned in one
        /// array.
        /// </summary>
        QueryDTO[] GetQueries(String[] queryItemIds, ITeamRepository repository, IProgressMonitor monitor);

        /// <summary>
        /// Batch form of the lookup by id within a project area.
        /// </summary>
        QueryDTO[] GetQueriesByIds(String[] ids, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// Selects queries by the item id of their owner within the given project area.
        /// </summary>
        QueryDTO[] GetQueriesForOwner(String ownerItemId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// Has no owner argument, unlike the call above.
        /// </summary>
        QueryDTO[] GetQueriesForLoggedInContributor(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// Takes only a project area and returns the new query as a QueryDTO.
        /// </summary>
        QueryDTO CreateQuery(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// Identifies the query by a uuid string and returns nothing.
        /// </summary>
        void PostDeleteQuery(String uuid, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <summary>
        /// startIndex and maxResults choose the page; this overload names the query by item id
        /// against a repository.
        /// </summary>
        ResultSetDTO PostGetResultSetByQueryItemId(int startIndex, int maxResults, String queryItemId, ITeamRepository repository, IProgressMonitor monitor);
        /// <summary>
        /// Names the query by id within a project area instead.
        /// </summary>
        ResultSetDTO PostGetResultSetByQueryId(int startIndex, int maxResults, String queryId, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);

        /// <param name="jsonExpression">can be null</param>
        /// <param name="columnIds">can be null</param>
        /// <param name="sortColumns">can be null</param>
        /// <param name="sortDirections">can be null</param>
        ResultSetDTO PostGetResultSetByJsonExpression(int startIndex, int maxResults, JSONObject jsonExpression,
            ProjectAreaWorkingCopy projectArea, String[] columnIds,
            String[] sortColumns, String[] sortDirections, IProgressMonitor monitor);

        /// <summary>
        /// Adds an itemId and a separate jsonParameters object beside the expression, compared with
        /// the overload above.
        /// </summary>
        ResultSetDTO PostGetResultSetByJsonExpression(int startIndex, int maxResults, String itemId, JSONObject jsonExpression, JSONObject jsonParameters,
           ProjectAreaWorkingCopy projectArea, String[] columnIds,
           String[] sortColumns, String[] sortDirections, IProgressMonitor monitor);

        /// <param name="fullText">can be null</param>
        WorkItemSummaryPage GetResults(int startIndex, int maxResults,
            String fullText, 
            ProjectAreaWorkingCopy projectArea, bool currentUserOnly, bool includeResolved, 
            IProgressMonitor monitor);
    }
}
