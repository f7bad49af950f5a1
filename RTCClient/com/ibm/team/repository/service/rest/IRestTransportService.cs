using System;
using System.Runtime.InteropServices;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.transport.http;

namespace com.ibm.team.repository.service.rest { 
	
	/// <summary>
	/// The Guid fixes this interface's COM identity. COM clients compiled against it break if it
	/// changes.
	/// </summary>
	[ComVisible(true)]
	[Guid("CB1AF8D5-B500-4ee4-8443-4DE6F2CB8D6D")]
	public interface IRestTransportService 
	{
		/// <summary>
		/// Returns HTTP session handle for the repository session
		/// </summary>
		/// <param name="repository">repository to query</param>
		/// <returns>repository session, undefined when repository session does not exist</returns>
		RepositoryHttpSession GetCurrentSessionForRepository(ITeamRepository repository);
        /// <summary>
        /// Returns the service interface manager for the specified repository.
        /// </summary>
        /// <returns>a service interface manager</returns>
        ServiceInterfaceManager GetServiceInterfaceManagerForRepository(ITeamRepository repository);
    }
}
