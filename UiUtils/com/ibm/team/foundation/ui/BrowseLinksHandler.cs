namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Knows the page shown in a window of pages reached through a trail of links: a page sets
    /// itself as CurrentPage when it becomes visible.
    /// </summary>
    public class BrowseLinksHandler
    {
        public ISharedPageControl CurrentPage { get; set; }
    }
}
