/*
 * Declares the client-side REST service contract for reading project areas, team areas, their
 * hierarchies, development lines, iterations, contributors and compact renderings. Each operation
 * takes one parameters object plus an IProgressMonitor, and returns DTOs rather than live model
 * objects.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.vs.@internal.service.dto;
namespace com.ibm.team.vs.service
{
    /// <summary>
    /// The service name string is this interface's fully qualified name.
    /// </summary>
    [RestServiceName("com.ibm.team.vs.service.IVSClientService")]
    public interface IVSClientService : ITeamModelledRestService
    {
        ProjectAreaDTO[] getAllProjectAreas(ParmsGetAllProjectAreas parms, IProgressMonitor monitor);

        ProcessAreaDTO[] getProcessAreasForUser(ParmsGetProcessAreasForUser parms, IProgressMonitor monitor);

        /// <summary>
        /// Returns only the project area itself; getProjectHierarchy takes the same UUID parameter
        /// type but returns a ProcessAreaDTO tree.
        /// </summary>
        ProjectAreaDTO getProjectAreaByUUID(ParmsUUID projectAreaId, IProgressMonitor monitor);

        ProcessAreaDTO getProjectHierarchy(ParmsUUID projectAreaId, IProgressMonitor monitor);

        /// <summary>
        /// The team area counterpart of getProjectHierarchy, returning a ProcessAreaDTO rather than
        /// the TeamAreaDTO that getTeamAreaByUUID returns.
        /// </summary>
        ProcessAreaDTO getHierarchyForTeamArea(ParmsUUID teamAreaId, IProgressMonitor monitor);

        TeamAreaDTO getTeamAreaByUUID(ParmsUUID teamAreaId, IProgressMonitor monitor);

        DevelopmentLineDTO[] getProjectDevelopmentLines(ParmsGetDevelopmentLines parms, IProgressMonitor monitor);

        /**
         * access team area level Iterations or timeline markers
         */
        IterationDTO[] getTeamAreaIterations(ParmsGetIterations parms, IProgressMonitor monitor);

        /**
         * access development or vs service level Iterations or timeline markers
         */
        IterationDTO[] getIterations(ParmsGetIterations parms, IProgressMonitor monitor);

        /// <summary>
        /// Contributors come back wrapped in a ResultSetDTO instead of a plain array.
        /// </summary>
        ResultSetDTO getContributors(ParmsGetContributors parms, IProgressMonitor monitor);

        CompactRenderingRepresentationDTO[] getCompactRenderingRepresentations(ParamsGetCompactRenderingRepresentrations parms, IProgressMonitor monitor);
    }
}
