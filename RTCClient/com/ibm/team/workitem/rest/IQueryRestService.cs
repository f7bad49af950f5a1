/*
 * Declares the query calls of a named REST service. It covers single queries, lists, scoped lists
 * and per-owner lists, histograms, result sets and result pages, template listing and
 * instantiation, and query deletion. Every call takes a parameter object and a progress monitor.
 */
namespace com.ibm.team.workitem.rest
{
    using com.ibm.team.repository.common.transport;
    using com.ibm.team.workitem.query.rest.dto;
    using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.foundation.core.operationrunner;

    [RestServiceNameAttribute("com.ibm.team.workitem.common.internal.rest.IQueryRestService")]
    public interface IQueryRestService : ITeamModelledRestService
    {
        QueryDTO getQuery(ParmsGetQuery parameters, IProgressMonitor monitor);

        QueryDTO[] getQueries(ParmsGetQueries parameters, IProgressMonitor monitor);

        ScopedQueriesDTO[] getScopedQueries(ParmsGetScopedQueries parameters, IProgressMonitor monitor);

        QueryDTO[] getQueriesForOwner(ParmsGetQueriesForOwner parms, IProgressMonitor monitor);

        /// <summary>
        /// This call and getDefaultQuery share ProjectAreaParameterWrapper; this one returns an
        /// array and the other returns a single query.
        /// </summary>
        QueryDTO[] getPredefinedQueries(ProjectAreaParameterWrapper parms, IProgressMonitor monitor);

        QueryDTO getDefaultQuery(ProjectAreaParameterWrapper parms, IProgressMonitor monitor);

        /// <summary>
        /// Returns nothing, so the caller gets no report back from a deletion.
        /// </summary>
        void postDeleteQuery(ParmsDeleteQuery parms, IProgressMonitor monitor);

        HistogramDTO getHistogram(ParmsGetHistogram parameters, IProgressMonitor monitor);

        ResultSetDTO postGetResultSet(ParmsGetResultSet parameters, IProgressMonitor monitor);

        /// <summary>
        /// This return type is fully qualified to com.ibm.team.workitem.rest.dto rather than
        /// resolved through the file's imports.
        /// </summary>
        com.ibm.team.workitem.rest.dto.WorkItemSummaryPage getResults(ParmsGetResults parms, IProgressMonitor monitor);

        WorkItemTemplateDTO[] getWorkItemTemplates(ParmsGetWorkItemTemplates parms, IProgressMonitor monitor);

        OperationReportDTO postInstantiateWorkItemTemplate(ParmsInstantiateWorkItemTemplate parms, IProgressMonitor monitor);
    }
}
