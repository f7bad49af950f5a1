/*
 * Declares the query-editor calls of a named REST service: three reads and one save. Each call
 * takes its own parameter object and a progress monitor.
 */
namespace com.ibm.team.workitem.rest
{
    using com.ibm.team.repository.common.transport;
    using com.ibm.team.workitem.query.rest.dto;
    using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.foundation.core.operationrunner;

    [RestServiceNameAttribute("com.ibm.team.workitem.common.internal.rest.IQueryEditorRestService")]
    public interface IQueryEditorRestService : ITeamModelledRestService
    {
        TreeDTO getAttributeTree(ParametersGetAttributeTree parameters, IProgressMonitor monitor);

        PresentationDTO getPresentation(ParametersGetPresentation parameters, IProgressMonitor monitor);

        /// <summary>
        /// The file's using alias pins this OperationReportDTO to com.ibm.team.workitem.rest.dto,
        /// so the return type does not depend on the other imported namespaces.
        /// </summary>
        OperationReportDTO postSaveQuery(ParametersSaveQuery parameters, IProgressMonitor monitor);

        EditableQueryDTO getEditableQuery(ParametersGetEditableQuery parameters, IProgressMonitor monitor);
    }
}
