/*
 * Declares an OSLC-named counterpart that fetches raw bytes from a full URL.
 */
namespace com.ibm.team.repository.service.rest
{
	public interface IRepositoryOSLCContentService
	{
		byte[] getContent(string fullURL, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
	}
}
