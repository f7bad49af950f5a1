using System.Runtime.InteropServices;

namespace com.ibm.team.repository.service
{
	/// <summary>
	/// The service type under which IRepositoryRemoteService is offered.
	/// </summary>
	[ComVisible(true)]
	[Guid("9B0B4C1E-5D8A-4F43-9A53-2A6C3E0B7D41")]
	public interface SRepositoryRemoteService
	{
	}
}
