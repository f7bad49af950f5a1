/*
 * Declares a REST interface, tagged with a qualified service name, for listing contributors by
 * parameters, fetching the current contributor and posting contributor parameters. Each call takes
 * a progress monitor.
 */
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;


namespace com.ibm.team.repository.service.rest
{
	[RestServiceNameAttribute("com.ibm.team.repository.common.internal.IContributorRestService")]
	public interface IContributorRestService : ITeamModelledRestService
	{
		
		Contributor[] getContributors(ParmsGetContributors parms, IProgressMonitor monitor);
		
		Contributor getCurrentContributor(IProgressMonitor monitor);
		
		Contributor postContributor(ParmsPostContributor parms, IProgressMonitor monitor);
	}
}
