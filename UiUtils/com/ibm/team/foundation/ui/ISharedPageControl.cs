namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// A page of a window of pages reached through a trail of links (first to fourth level):
    /// a page passes its title, its links and its validation errors up to its ParentControl,
    /// which shows them, and is told when the user picks one of its links.
    /// </summary>
    public interface ISharedPageControl
    {
        ISharedPageControl ParentControl { get; set; }

        /// <summary>Its CurrentPage is the page shown.</summary>
        BrowseLinksHandler LinksHandler { get; set; }

        string FirstLevelLink { get; set; }

        string SecondLevelLink { get; set; }

        string ThirdLevelLink { get; set; }

        string FourthLevelLink { get; set; }

        /// <summary>Shows the page, with its title and links.</summary>
        void MakeVisible();

        void SetTopPanel(string panelTitle, string panelSummary);

        void OnClickFirstLevelLink();

        void OnClickSecondLevelLink();

        void OnClickThirdLevelLink();

        void SetValidationError(string message);

        void ClearValidationError();
    }
}
