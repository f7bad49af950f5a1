/*
 * Declares a single value-set lookup under a named REST service. It takes a parameter object and a
 * progress monitor and returns one ValueSetDTO.
 */
namespace com.ibm.team.workitem.rest
{
    using com.ibm.team.repository.common.transport;
    using com.ibm.team.workitem.valueset.rest.dto;
    using com.ibm.team.foundation.dtos;
    using com.ibm.team.foundation.core.operationrunner;

    [RestServiceNameAttribute("com.ibm.team.workitem.common.internal.rest.IValueSetRestService")]
    public interface IValueSetRestService : ITeamModelledRestService
    {
        ValueSetDTO getValueSet(ParametersGetValueSet parameters, IProgressMonitor monitor);
    }
}
