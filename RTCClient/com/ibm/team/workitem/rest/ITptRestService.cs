/*
 * Declares three calls of a named REST service that all share one parameter type, ParmsGet,
 * together with a progress monitor. Two of the calls return plain strings and one returns an array
 * of UIItemDTO.
 */
namespace com.ibm.team.workitem.rest
{
    using com.ibm.team.tpt.rest.items;
    using com.ibm.team.repository.common.transport;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.foundation.core.operationrunner;

    [RestServiceNameAttribute("com.ibm.team.tpt.common.internal.rest.ITptRestService")]
    public interface ITptRestService : ITeamModelledRestService
    {
        string getProjectDefaultCurrencyName(ParmsGet param, IProgressMonitor monitor);

        UIItemDTO[] getProjectAreaTimecodeList(ParmsGet param, IProgressMonitor monitor);

        string getProjectTimetrackingInfo(ParmsGet param, IProgressMonitor monitor);
    }
}
