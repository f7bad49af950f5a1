using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// The feeds of a repository, read through FeedRestInvocationProxy: the request goes to the URL in the
    /// parameters' first field and answers the feed document's bytes.
    /// </summary>
    public interface IFeedRestService
    {
        byte[] getFeed(ParmsFeed parms, IProgressMonitor monitor);
    }

    public class ParmsFeed : IParameterWrapper
    {
        public string url;
    }
}
