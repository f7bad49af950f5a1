/*
 * Declares fetching raw bytes from a full URL with a progress monitor.
 */
namespace com.ibm.team.repository.service.rest
{
	public interface IRepositoryContentService
	{
		byte[] getContent(string fullURL, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
	}
}
