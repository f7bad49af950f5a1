using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// A TreeView in which Ctrl+click selects several items. The items selected carry the
    /// attached property IsItemSelected on their TreeViewItem, for styles to show them;
    /// a right click on one of them keeps the selection, for a context menu on all of them.
    /// </summary>
    public class CustomTreeView : TreeView
    {
        public static readonly DependencyProperty IsItemSelectedProperty = DependencyProperty.RegisterAttached(
            "IsItemSelected", typeof(bool), typeof(CustomTreeView), new PropertyMetadata(false));

        private readonly List<TreeViewItem> selected = new List<TreeViewItem>();

        public CustomTreeView()
        {
            AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnTreeViewItemSelected), true);
            AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPreviewLeftButtonDown), true);
        }

        public static bool GetIsItemSelected(DependencyObject element)
        {
            return (bool) element.GetValue(IsItemSelectedProperty);
        }

        public static void SetIsItemSelected(DependencyObject element, bool value)
        {
            element.SetValue(IsItemSelectedProperty, value);
        }

        /// <returns>the items selected, in the order of their selection; the selected item if there is only one</returns>
        public List<object> GetSelectedItems()
        {
            List<object> items = new List<object>();
            foreach (TreeViewItem container in selected)
            {
                items.Add(ItemOf(container));
            }
            if (items.Count == 0 && SelectedItem != null)
            {
                items.Add(SelectedItem);
            }
            return items;
        }

        /// <returns>the TreeViewItem that holds the element (a text of its header, say), or null</returns>
        public static TreeViewItem FindParentTreeViewItem(DependencyObject source)
        {
            DependencyObject current = source;
            while (current != null && !(current is TreeViewItem))
            {
                current = current is Visual || current is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(current)
                    : LogicalTreeHelper.GetParent(current);
            }
            return current as TreeViewItem;
        }

        private void OnTreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            TreeViewItem container = e.OriginalSource as TreeViewItem;
            if (container == null)
            {
                return;
            }
            bool extend = (Keyboard.Modifiers & ModifierKeys.Control) != 0
                || (Mouse.RightButton == MouseButtonState.Pressed && selected.Contains(container));
            if (!extend)
            {
                ClearSelection();
            }
            if (!selected.Contains(container))
            {
                selected.Add(container);
                SetIsItemSelected(container, true);
            }
        }

        private void OnPreviewLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ctrl+click on an item of a multiple selection takes it out
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0 || selected.Count < 2)
            {
                return;
            }
            TreeViewItem container = FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (container != null && selected.Remove(container))
            {
                SetIsItemSelected(container, false);
                e.Handled = true;
            }
        }

        private void ClearSelection()
        {
            foreach (TreeViewItem container in selected)
            {
                SetIsItemSelected(container, false);
            }
            selected.Clear();
        }

        private static object ItemOf(TreeViewItem container)
        {
            ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(container);
            object item = owner == null ? null : owner.ItemContainerGenerator.ItemFromContainer(container);
            return item == null || item == DependencyProperty.UnsetValue ? container.Header : item;
        }
    }
}
