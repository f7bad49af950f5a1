/*
 * Declares the license administration REST interface. It covers reading license and usage info,
 * assigning, unassigning and reassigning licenses, terminating leases, activating trials and
 * deleting licenses. It also fetches agreement text and default license ids. Each method takes an
 * IProgressMonitor last, and inputs arrive wrapped in parameter objects rather than bare values.
 */
using System;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest
{
	[RestServiceNameAttribute("com.ibm.team.repository.service.internal.ILicenseAdminRestService")]
	public interface ILicenseAdminRestService : ITeamModelledRestService
	{
		LicensesInfo2DTO getLicenseInfo(IProgressMonitor monitor);

		void postAssignLicense(ParamUserLicensePair pair, IProgressMonitor monitor);

		/// <summary>
		/// The bulk variant returns a string, while the single-pair assign and unassign calls
		/// return nothing.
		/// </summary>
		string postAssignLicenseMultiple(ParamUserLicenseMultiple data, IProgressMonitor monitor);

		void postUnassignLicense(ParamUserLicensePair pair, IProgressMonitor monitor);

		ContributorLicenseTypeDTO[] getAssignedLicenses(ParamUserId param, IProgressMonitor monitor);

		LicensesInfo2DTO postLicenseInfo(ParmsPostLicenseInfo parms, IProgressMonitor monitor);

		UsedLicenseInfoDTO getUsedLicenseInfo(IProgressMonitor monitor);

		void postTerminateLease(ParmsPostTerminateLease param, IProgressMonitor monitor);

		string[] getDefaultLicenseIds(IProgressMonitor monitor);

		void postDeleteLicense(ParamLicenseId param, IProgressMonitor monitor);

		ContributorLicenseTypeDTO getContributorLicenseType(ParamLicenseId param, IProgressMonitor monitor);

		void postActivateTrial(ParamLicenseId param, IProgressMonitor monitor);

		void postTestLicenseAssignments(ParamLicenseAssignments param, IProgressMonitor monitor);

		/// <summary>
		/// Takes only the monitor, unlike postTerminateLease, which receives a
		/// ParmsPostTerminateLease.
		/// </summary>
		void postTerminateLeases(IProgressMonitor monitor);

		String postReassignLicenses(ParamReassignLicenses args, IProgressMonitor monitor);

		String getLicenseAgreement(ParamLicenseId param, IProgressMonitor monitor);
	}
}
