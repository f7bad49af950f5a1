using System;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.client
{

    /// <summary>
    /// Works alongside IQueryClient, but here a null repository falls back to the current one.
    /// IQueryClient's repository overloads document no such fallback.
    /// </summary>
    public interface IQueryEditorClient
    {
        /// <summary>
        /// gets editable query for the given query item id
        /// </summary>
        /// <param name="queryItemId">required</param>
        /// <param name="repository">if null then current repository will be used</param>
        /// <param name="monitor">can be null</param>
        /// <returns>editableQueryDTO</returns>
        EditableQueryDTO GetEditableQuery(String queryItemId, ITeamRepository repository, IProgressMonitor monitor);

        /// <summary>
        /// gets the attribute tree of the given project area
        /// </summary>
        TreeDTO GetAttributeTree(ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor);
    }

}
