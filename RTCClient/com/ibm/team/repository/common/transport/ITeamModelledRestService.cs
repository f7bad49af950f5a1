namespace com.ibm.team.repository.common.transport
{
    /// <summary>
    /// Marks the interfaces of the modelled REST services of the repository; ServiceInterfaceManager
    /// realises them as proxies that call the service.
    /// </summary>
    public interface ITeamModelledRestService
    {
    }
}
