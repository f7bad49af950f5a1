/*
 * Reads license details and ends license leases for a repository through its modeled REST
 * license-admin service. Each method resolves that service from the repository's
 * ServiceInterfaceManager and splits a 10-unit progress budget. One unit is reported before the
 * call and, in the two getters, 8 go to a sub-monitor for the REST call. The last unit is reported
 * in a finally block, which also marks the monitor done whether the call returns or throws.
 */
using System;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.client.internalimpl
{
    class LicenseAdminClient
    {
        public LicensesInfo2DTO GetLicenseInfo(ITeamRepository repository, IProgressMonitor monitor)
        {
            // BeginWork returns the monitor used from here on, so Worked and Done below go to that
            // returned monitor rather than to the caller's argument.
            monitor = ProgressMonitorUtil.BeginWork(monitor, resources.RepositoryClientResources.FETCHING_LICENSES, 10);
            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                com.ibm.team.repository.service.rest.ILicenseAdminRestService _licenseAdminRestService = serviceInterfaceManager.GetModeledRestServiceInterface<ILicenseAdminRestService>();
                // Exceptions from the REST call propagate to the caller after the finally block
                // has completed the monitor.
                return _licenseAdminRestService.getLicenseInfo(new SubProgressMonitor(monitor, 8));
                
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public ContributorLicenseTypeDTO[] GetAssignedUserLicenses(ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, resources.RepositoryClientResources.FETCHING_ASSIGNED_LICENSES, 10);            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                com.ibm.team.repository.service.rest.ILicenseAdminRestService _licenseAdminRestService = serviceInterfaceManager.GetModeledRestServiceInterface<ILicenseAdminRestService>();
                
                ParamUserId  userIdStruct = new ParamUserId();
                // The licenses asked for belong to the account the repository connects as, because
                // the connection's user name is sent as the user id.
                userIdStruct.userId = repository.ConnectionInfo.UserName;
                return _licenseAdminRestService.getAssignedLicenses(userIdStruct, new SubProgressMonitor(monitor, 8));
            }

            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }

        public void TerminateLeases(ITeamRepository repository, IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor, resources.RepositoryClientResources.TERMINATING_LEASE, 10);
            try
            {
                monitor.Worked(1);
                ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                com.ibm.team.repository.service.rest.ILicenseAdminRestService _licenseAdminRestService = serviceInterfaceManager.GetModeledRestServiceInterface<ILicenseAdminRestService>();
                // This call has no return value to pass back; success is only the absence of an
                // exception.
                _licenseAdminRestService.postTerminateLeases(monitor);
                
            }
            catch(Exception e) {
                // Any failure is traced at Error level and swallowed, so the method returns
                // normally even when the server call fails.
                RTC.NET.diagnostic.RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, e);
            }
            finally {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }

}
