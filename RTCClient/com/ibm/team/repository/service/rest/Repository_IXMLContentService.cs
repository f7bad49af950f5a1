/*
 * Declares fetching raw bytes for a URI suffix, with no progress monitor.
 */
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.repository.service.rest
{
	public interface IXMLContentService
	{

		byte[] getContent(string uriSuffix);

	}
}
