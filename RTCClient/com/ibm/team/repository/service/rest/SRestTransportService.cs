using System.Runtime.InteropServices;

namespace com.ibm.team.repository.service.rest
{
	/// <summary>
	/// The service type under which IRestTransportService is offered.
	/// </summary>
	[ComVisible(true)]
	[Guid("4E8F2B6A-0C3D-4B7E-8E21-6F5A9D1C2B73")]
	public interface SRestTransportService
	{
	}
}
