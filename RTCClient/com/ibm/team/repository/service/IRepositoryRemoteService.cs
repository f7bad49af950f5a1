using System;
using System.Runtime.InteropServices;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;


namespace com.ibm.team.repository.service { 
	/// <summary>
	/// The Guid fixes this interface's COM identity. COM clients bound to it no longer find it if
	/// the Guid changes.
	/// </summary>
	[ComVisible(true)]
	[Guid("0F623219-ADE6-44a6-8A1A-7BEC42D16DBF")]
	public interface IRepositoryRemoteService 
	{
		/// <summary>
		/// Execute login sequence
		/// </summary>
		/// <param name="repository">Repository to login</param>
		/// <param name="monitor">Progress monitor</param>
        
		void Login(ITeamRepository repository, IProgressMonitor monitor);
        /// <summary>
		/// Execute logout sequence
		/// </summary>
		/// <param name="repository">Repository to logout</param>
		void Logout(ITeamRepository repository);
	}
}
