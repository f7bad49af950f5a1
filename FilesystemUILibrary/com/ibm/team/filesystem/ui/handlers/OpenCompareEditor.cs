using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Opens two files side by side: in the external compare tool the host set in Options when it says to
    /// use one (its argument pattern takes {0} and {1} for the files, {2} and {3} for their labels), else in
    /// a window of the two texts.
    /// </summary>
    public static class OpenCompareEditor
    {
        public static IExternalCompareOptions Options { get; set; }

        /// <param name="leftIsLocal">true when the left file is the sandbox's own (its local arguments are used), false for two remote versions</param>
        public static void Open(string leftFile, string leftLabel, string rightFile, string rightLabel, bool leftIsLocal)
        {
            IExternalCompareOptions options = Options;
            if (options != null && options.UseExternalEditor && options.SupportsCompare && !string.IsNullOrEmpty(options.TwoWayExecutable))
            {
                string pattern = leftIsLocal ? options.TwoWayLocalArguments : options.TwoWayRemoteArguments;
                string arguments = string.Format(string.IsNullOrEmpty(pattern) ? "\"{0}\" \"{1}\"" : pattern, leftFile, rightFile, leftLabel, rightLabel);
                Process.Start(new ProcessStartInfo(options.TwoWayExecutable, arguments) { UseShellExecute = false });
                return;
            }
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            AddSide(grid, 0, leftLabel, leftFile);
            AddSide(grid, 1, rightLabel, rightFile);
            new Window { Title = leftLabel + " - " + rightLabel, Content = grid, Width = 900, Height = 600 }.Show();
        }

        private static void AddSide(Grid grid, int column, string label, string file)
        {
            TextBox text = new TextBox
            {
                Text = File.ReadAllText(file), IsReadOnly = true, FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
            GroupBox box = new GroupBox { Header = label, Content = text };
            Grid.SetColumn(box, column);
            grid.Children.Add(box);
        }
    }
}
