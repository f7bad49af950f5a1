/*
 * Builds a stack of wrapped text lines telling why a repository refused the login: the repository
 * URI, the message, and then the server and client versions formatted into resource strings. A
 * line with a download link is added only when a URL is given.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.dialogs
{
    /// <summary>
    /// Why a repository refused this client: the message, the server's and the client's versions and
    /// a link that opens the download page of a compatible client.
    /// </summary>
    public class RepositoryLoginErrorControl : UserControl
    {
        public RepositoryLoginErrorControl(ITeamRepository repository, string serverVersion, string clientVersion, string message, string downloadURL)
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(Line(repository.ConnectionInfo.RepositoryURI));
            panel.Children.Add(Line(message));
            panel.Children.Add(Line(string.Format(ProcessUIResources.ServerVersion, serverVersion)));
            panel.Children.Add(Line(string.Format(ProcessUIResources.ClientVersion, clientVersion)));
            // A null or empty URL leaves the link line out entirely.
            if (!string.IsNullOrEmpty(downloadURL))
            {
                HyperlinkWin7 link = new HyperlinkWin7();
                link.Inlines.Add(new Run(ProcessUIResources.Download));
                link.Click += (sender, e) => BrowserUtil.OpenInDefaultBrowser(downloadURL);
                // The link line starts as an empty Line so that it gets the same wrapping and
                // spacing as the others, and the hyperlink is then appended as an inline.
                TextBlock linkLine = Line(string.Empty);
                linkLine.Inlines.Add(link);
                panel.Children.Add(linkLine);
            }
            Content = panel;
        }

        /// <summary>
        /// Each line wraps and leaves 5 units below it, which spaces the stack evenly.
        /// </summary>
        private static TextBlock Line(string text)
        {
            TextBlock line = new TextBlock();
            line.Text = text;
            line.TextWrapping = TextWrapping.Wrap;
            line.Margin = new Thickness(0, 0, 0, 5);
            return line;
        }
    }
}
