/*
 * Declares the server status REST interface. It lists components, alone or with their service
 * configuration or status, and reports the status of one service, several named services or the
 * database. It also returns active-service and server info. Every call takes a progress monitor.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.service.@internal.dto;

namespace com.ibm.team.repository.service.rest
{
	[RestServiceNameAttribute("com.ibm.team.repository.service.internal.IServerStatusRestService")]
	public interface IServerStatusRestService : ITeamModelledRestService
	{
		
		ComponentDTO[] getComponents(IProgressMonitor monitor);
		
		ComponentConfigDTO[] getComponentsWithServiceConfig(IProgressMonitor monitor);
		
		StatusDTO getServiceStatus(ParamsSingleInterfaceName interfaceName, IProgressMonitor monitor);
		
		StatusDTO getDatabaseStatus(IProgressMonitor monitor);
		
		ActiveServiceInfoDTO getActiveServiceInfo(IProgressMonitor monitor);
		
		StatusDTO[] postStatusForServices(ParamsServiceNames services, IProgressMonitor monitor);
		
		ServerInfoDTO getServerInfo(IProgressMonitor monitor);
		
		ComponentStatusDTO[] getComponentsAndStatus(IProgressMonitor monitor);
	}
}
