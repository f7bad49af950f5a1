using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.explorer.scm.ui.util;

namespace com.ibm.team.explorer.scm.workitems.util
{
    /// <summary>
    /// Image collection class for the image resources.
    /// Note: do not make these constants static readonly as they would get disposed of.
    /// </summary>
    internal class ImageCollection : ExplorerImageCollection
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ImageCollection()
            : base()
        {
        }

        // menu icons
        public static string RELATEDARTIFACTS_MENUICON = "related-artifact-menu.ico";
        public static string RELATEDWORKITEMS_MENUICON = "related-workitem-menu.ico";
        /// <summary>
        /// Fully qualified because this class is also named ImageCollection, so an unqualified
        /// reference would point back at this class's own DELIVER_MENUICON.
        /// </summary>
        public static string DELIVER_MENUICON = com.ibm.team.explorer.scm.ui.util.ImageCollection.DELIVER_MENUICON;

    }
}
