/*
 * Stacks help sections vertically. Each AddHelpSection appends a bold, wrapping heading with a
 * small top margin and then its wrapping text, so the sections show in the order they were added.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>Context help made of sections, one under the other.</summary>
    public class SimpleContextHelpControl : UserControl
    {
        private readonly StackPanel sections = new StackPanel();

        public SimpleContextHelpControl()
        {
            Content = sections;
        }

        public void AddHelpSection(SimpleContextHelpSectionItem item)
        {
            TextBlock title = new TextBlock();
            title.Text = item.Title;
            title.FontWeight = FontWeights.Bold;
            title.TextWrapping = TextWrapping.Wrap;
            title.Margin = new Thickness(0, 5, 0, 2);
            TextBlock text = new TextBlock();
            text.Text = item.Text;
            text.TextWrapping = TextWrapping.Wrap;
            // The heading goes in before its text, so each pair stays together in the stack.
            sections.Children.Add(title);
            sections.Children.Add(text);
        }
    }
}
