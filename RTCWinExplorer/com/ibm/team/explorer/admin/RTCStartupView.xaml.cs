using System.Windows.Controls;
using com.ibm.team.repository.explorer.repositoryconnections;

namespace com.ibm.team.explorer.admin
{
    /// <summary>
    /// The view of the Repository Connections folder in Explorer: the Connections page, its tree
    /// showing the repository connections and project areas of a ConnectionsDataProvider.
    /// </summary>
    public partial class RTCStartupView : UserControl
    {
        private readonly ConnectionsDataProvider provider = new ConnectionsDataProvider();

        public RTCStartupView()
        {
            InitializeComponent();
            ConnectionsPage.TreeView_Connections.ItemTemplateSelector = new ConnectionsItemTemplateSelector();
            ConnectionsPage.TreeView_Connections.ItemsSource = provider.GetItems();
        }

        /// <summary>Called when Explorer closes the view: the page stops following the repositories.</summary>
        public void CleanUp()
        {
            ConnectionsPage.RemoveSubscriptions();
        }
    }
}
