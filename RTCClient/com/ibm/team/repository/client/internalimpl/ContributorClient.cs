/*
 * Keeps a per-repository record of the logged-in contributor in step with login and logout. The
 * constructor hooks two events on the shared event mediator. After a login, one handler looks up
 * the current contributor through the repository's modeled REST contributor service and stores it
 * in TeamRepositoryClient.DefaultInstance. Just before logout, the other handler removes that
 * entry. The static lookup can also be called on its own.
 */
using System;
using System.Diagnostics;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.repository.client.internalimpl
{
    public class ContributorClient
    {
        #region Constructors

        internal ContributorClient()
        {
            TeamRepositoryEventMediator _mediator = TeamRepositoryEventMediator.DefaultInstance;
            // Each instance adds its own pair of handlers, so every constructed instance fetches
            // and stores the contributor once per login.
            _mediator.RepositoryLoggedIn += new EventHandler<RepositoryOperationEventArgs>(mediator_RepositoryLoggedIn);
            _mediator.RepositoryAboutToLogout += new EventHandler<RepositoryOperationEventArgs>(mediator_RepositoryAboutToLogout);
        }

        #endregion

        #region Methods

        public static Contributor GetCurrentContributor(ITeamRepository repository, IProgressMonitor monitor)
        {
            ServiceInterfaceManager serviceInterfaceManager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository);
            com.ibm.team.repository.service.rest.IContributorRestService _contributorRestService = serviceInterfaceManager.GetModeledRestServiceInterface<IContributorRestService>();
            return _contributorRestService.getCurrentContributor(monitor);
        }
        #endregion

        #region Mediator Methods

        void mediator_RepositoryAboutToLogout(object sender, RepositoryOperationEventArgs e)
        {
            // remove the repository from the HashMap so it will be
            // reacquired the next time we login.
            TeamRepositoryClient.DefaultInstance.RemoveContributorForRepository(e.repository);
        }

        void mediator_RepositoryLoggedIn(object sender, RepositoryOperationEventArgs e)
        {
            // Need to fetch the contributors again 
            // may not have logged in with the correct userinfo.
            try
            {
                // The lookup runs with a null monitor because the login event carries none.
                Contributor contributr = GetCurrentContributor(e.repository, null);

                TeamRepositoryClient.DefaultInstance.AddContributorForRepository(contributr, e.repository);
            }
            catch (Exception ex)
            {
                // A failed lookup is wrapped and traced at Warning rather than rethrown, so the
                // login that raised the event is not interrupted. The repository then has no
                // stored contributor until a later login succeeds.
                TeamRepositoryException te = new TeamRepositoryException(resources.RepositoryClientResources.ERROR_FETCHING_CONTRIBUTOR, ex);
                RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Warning, te);
            }
        }
        #endregion
    }

}
