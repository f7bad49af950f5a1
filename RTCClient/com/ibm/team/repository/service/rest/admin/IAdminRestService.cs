/*
 * Declares the administration REST interface. It creates contributors singly or in bulk, archives
 * users, and reads contributors and user registry info. It also sets or resets passwords,
 * synchronizes users, sends a test email, removes admin roles and reads the allow-admin-access
 * value. Every method takes an IProgressMonitor last.
 */
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest.admin
{
	[RestServiceNameAttribute("com.ibm.team.repository.service.internal.IAdminRestService")]
	public interface IAdminRestService : ITeamModelledRestService
	{
		CreateContributorResultDTO postContributor(ParmsPostContributor contribParms, IProgressMonitor monitor);

		void postRemoveAdminRoles(IProgressMonitor monitor);

		string getAllowAdminAccess(IProgressMonitor monitor);

		string postMultipleNewContributors(ParmsPostMultipleContributors parms,IProgressMonitor monitor);

		string postArchiveUser(ParmsPostArchiveUser parms, IProgressMonitor monitor);

		/// <summary>
		/// Returns a ResultSetDTO, whereas IContributorRestService.getContributors takes the same
		/// ParmsGetContributors and returns a Contributor array.
		/// </summary>
		ResultSetDTO getContributors(ParmsGetContributors parms, IProgressMonitor monitor);

		UserRegistryInfoDTO getUserRegistryInfo(IProgressMonitor monitor);

		ContributorDTO getContributorByUUID(ParmsUUID contributorId, IProgressMonitor monitor);

		void postUserPassword(ParmsPostUserPassword userPasswordParms, IProgressMonitor monitor);

		void postPerformUserSynchronization(IProgressMonitor monitor);

		void postResetPassword(ParmsResetPassword parms, IProgressMonitor monitor);

		void postSendTestEmail(ParmsEmailAddress parms, IProgressMonitor monitor);
	}
}
