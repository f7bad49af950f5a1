using System.Windows;
using System.Windows.Controls;
using com.ibm.team.process.ui.internalimpl;

namespace com.ibm.team.repository.explorer.repositoryconnections
{
    /// <summary>
	/// Template selector for diffrent  versions of Connection Item
	/// </summary>
	public class ConnectionsItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
		/// Selects the most applicable HierarchicalDataTemplate depending on the 
		/// passed in TATreeItem
		/// </summary>
		/// <param name="item">Represents the TATreeItem object</param>
		/// <param name="container">Represents the container object</param>
		/// <returns>HierarchicalDataTemplate</returns>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
			// Null items and non-TATreeItem items get the common template, as do TATreeItem types
			// other than parent or repo.
			if (item != null && item is TATreeItem)
            {
				TATreeItem o = item as TATreeItem;
				if (o.Type.Equals(TATreeItemType.parent))
                {
					// Each lookup yields null if the key is missing or the resource found is not a
					// HierarchicalDataTemplate; a container that is not a FrameworkElement makes
					// the cast throw.
					return ((FrameworkElement)container).TryFindResource("Connections_ConnectionDataTemplate") as HierarchicalDataTemplate;
				} 
                else if (o.Type.Equals(TATreeItemType.repo))
                {
					return ((FrameworkElement)container).TryFindResource("Connections_ConnectionObjectDataTemplate") as HierarchicalDataTemplate;
				} 
                else 
                {            
					return ((FrameworkElement)container).TryFindResource("Connections_CommonDataTemplate") as HierarchicalDataTemplate;
				}
			}
            else
            {
                return ((FrameworkElement)container).TryFindResource("Connections_CommonDataTemplate") as HierarchicalDataTemplate;
            }
		}
	}
}
