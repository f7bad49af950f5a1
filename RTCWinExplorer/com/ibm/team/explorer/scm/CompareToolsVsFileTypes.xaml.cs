/*
 * A WPF user control for settings that pair compare tools with file types. Its constructor loads
 * the XAML layout, and the markup wires each check box, radio button, button, list and mouse event
 * to the handlers below. The add-file-type handler builds an input dialog that asks for a file
 * extension.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Interaction logic for CompareToolsVsFileTypes.xaml
    /// </summary>
    public partial class CompareToolsVsFileTypes : UserControl
    {
        public CompareToolsVsFileTypes()
        {
            // Builds the visual tree from the XAML and connects the named elements and event
            // handlers, so it has to run before any element is touched.
            this.InitializeComponent();
        }

        private void External_CheckBox_Checked(Object sender, RoutedEventArgs e)
        {
        }

        private void Prompt_RadioButton_Checked(Object sender, RoutedEventArgs e)
        {
        }

        private void UseInternal_RadioButton_Checked(Object sender, RoutedEventArgs e)
        {
        }

        private void UseExternal_RadioButton_Checked(Object sender, RoutedEventArgs e)
        {
        }

        private void OkButton_Click(Object sender, RoutedEventArgs e)
        {
        }

        private void CancelButton_Click(Object sender, RoutedEventArgs e)
        {
        }

        private void RestoreDefaults_Click(Object sender, RoutedEventArgs e)
        {
        }

        private void OnContextMenuOpening(Object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
        }

        private void OnDoubleClick(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void ToolsBox_SelectionChanged(Object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        private void Configure_Editor_Button_Click(Object sender, RoutedEventArgs e)
        {
        }

        private void Add_File_Type_Button_Click(object sender, RoutedEventArgs e)
        {
            // The null owner is cast to DependencyObject to pick that constructor overload. The
            // title and prompt come from resource strings, and the initial text is empty.
            new com.ibm.team.foundation.ui.dialogs.InputDialog((DependencyObject)null, resources.ScmWinExplorerResources.ADD_FILE_EXTENSION_TITLE, resources.ScmWinExplorerResources.ADD_FILE_EXTENSION_MESSAGE, string.Empty);
        }

        private void Remove_File_Type_Button_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
