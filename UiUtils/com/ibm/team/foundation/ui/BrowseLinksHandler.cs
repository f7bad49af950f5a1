namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Passes the links the user picks in the trail of a window of pages to the page shown,
    /// which sets itself as CurrentPage when it becomes visible.
    /// </summary>
    public class BrowseLinksHandler
    {
        public ISharedPageControl CurrentPage { get; set; }

        /// <summary>The user picked the link of the given level (1 to 3; the fourth is the page itself).</summary>
        public void OnLinkClicked(int level)
        {
            ISharedPageControl page = CurrentPage;
            if (page == null)
            {
                return;
            }
            switch (level)
            {
                case 1:
                    page.OnClickFirstLevelLink();
                    break;
                case 2:
                    page.OnClickSecondLevelLink();
                    break;
                case 3:
                    page.OnClickThirdLevelLink();
                    break;
            }
        }
    }
}
