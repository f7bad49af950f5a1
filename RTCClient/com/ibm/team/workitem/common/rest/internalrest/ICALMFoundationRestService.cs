/*
 * Declares picker-description lookups and a cookie setter under a named REST service. Both lookups
 * take the same parameter type; one returns a single description and the other an array. setCookie
 * takes no progress monitor.
 */
namespace com.ibm.team.workitem.common.rest.internalrest
{
    using com.ibm.team.calm.foundation.rest.dto;
    using com.ibm.team.repository.common.transport;
    using com.ibm.team.foundation.dtos;

    [RestServiceNameAttribute("com.ibm.team.calm.foundation.server.internal.rest.ICALMFoundationRestService")]
    public interface ICALMFoundationRestService : ITeamModelledRestService
    {
        PickerDescriptionDTO getPickerDescription(ParmsGetCALMPickerDescription parms);

        PickerDescriptionDTO[] getAllPickerDescriptions(ParmsGetCALMPickerDescription parms);

        void setCookie(string cookie);
    }
}
