/*
 * Fetches a contributor's details from a repository through its modeled admin REST interface and
 * wraps them in a ContributorWorkingCopy, reporting progress on the caller's monitor. A lazily
 * created shared instance is available through DefaultInstance.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.admin;
using com.ibm.team.process.client.resources;
using com.ibm.team.process.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common.events;

namespace com.ibm.team.process.client
{
    public class AdminClient
    {
        static AdminClient instance = null;
        private static Object lockClass = new Object();

        public AdminClient() 
        {
        }

        public static AdminClient DefaultInstance
        {
            get 
            {
                // The lock stops two threads that read DefaultInstance at the same moment from
                // each creating an instance.
                lock (lockClass)
                {
                    if (instance == null) instance = new AdminClient();
                    return instance;
                }
            }
        }

        public ContributorWorkingCopy GetContributorByUUID(ITeamRepository repository, string itemId, IProgressMonitor monitor)
        {
            // Progress totals 120 units: 10 before the call, 80 handed to the REST call's
            // sub-monitor, and 10 in the finally block. The finally block also calls Done, so the
            // monitor finishes even when the request throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ProcessClientResources.FETCHING_CONTRIBUTORS, 120);
            try
            {
                monitor.Worked(10);
                ServiceInterfaceManager restServiceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
                IAdminRestService proxy = restServiceInterfaceManager.GetModeledRestServiceInterface<IAdminRestService>();

                ParmsUUID parms = new ParmsUUID();
                parms.uuid = itemId;
                com.ibm.team.repository.service.@internal.dto.ContributorDTO tRepositoryContributor = proxy.getContributorByUUID(parms, new SubProgressMonitor(monitor, 80));

            // Only Archived, EmailAddress and Name are copied from the returned DTO. The item id
            // is the one passed in, not one read from the response.
            return new ContributorWorkingCopy(itemId, repository) { Archived = tRepositoryContributor.Archived, EmailAddress = tRepositoryContributor.EmailAddress, Name = tRepositoryContributor.Name };
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }
    }
}
