/*
 * Links a web address typed by the user to a shared file of a sandbox, and lists the addresses
 * already linked so the user can pick one to open or to unlink. Each repository call runs inside
 * OperationUtil.Run with the title and an error message. The listing copies its result into a
 * local variable from inside that call, and the rest of the method goes on only when Run reports
 * success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>The artifacts (web addresses of work items, documents, ...) linked to a shared file: link one, open or unlink one.</summary>
    public static class RelatedArtifactsLinkedToFileCommandHandler
    {
        /// <summary>Asks for the address of an artifact and links it to the file.</summary>
        public static void AddRelatedArtifactsToFile(string path, string sandbox, string title)
        {
            InputDialog dialog = new InputDialog(null, title, ScmUILibraryCommonMessages.RelatedArtifactUrl, "http://");
            if (WPFUtil.ShowModalDialog(dialog) == true)
            {
                OperationUtil.Run(title, ScmUILibraryCommonMessages.RelatedArtifactsError,
                    monitor => FilesystemClient.DefaultInstance.AddRelatedArtifact(sandbox, path, dialog.Value, monitor));
            }
        }

        /// <summary>Lists the artifacts linked to the file; the one chosen is opened, or unlinked when remove is set.</summary>
        public static void OpenOrRemoveRelatedArtifactsLinkedToFile(string path, string sandbox, bool remove, string title)
        {
            // urls is set only inside the lambda, so a failed Run leaves it null; returning early
            // keeps the later code from touching it.
            string[] urls = null;
            if (!OperationUtil.Run(title, ScmUILibraryCommonMessages.RelatedArtifactsError, monitor => urls = FilesystemClient.DefaultInstance.GetRelatedArtifacts(sandbox, path, monitor)))
            {
                return;
            }
            // An empty list gets a notification instead of an empty chooser.
            if (urls.Length == 0)
            {
                OperationUtil.Notify(title, ScmUILibraryCommonMessages.NoRelatedArtifacts);
                return;
            }
            ArtifactChooser chooser = new ArtifactChooser(title, urls);
            // A cancelled chooser gives null, which ends the command without a repository call.
            string url = WPFUtil.ShowModalDialog(chooser) == true ? chooser.Selected : null;
            if (url == null)
            {
                return;
            }
            if (remove)
            {
                OperationUtil.Run(title, ScmUILibraryCommonMessages.RelatedArtifactsError, monitor => FilesystemClient.DefaultInstance.RemoveRelatedArtifact(sandbox, path, url, monitor));
            }
            else
            {
                Uri uri;
                // Only absolute http or https addresses are opened. Any other text that was
                // linked, such as a relative path or another scheme, is left unopened and nothing
                // is reported.
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    Shell32.OpenFile(url);
                }
            }
        }

        /// <summary>
        /// A modal list of the linked addresses with the shared action buttons; the caller reads
        /// the chosen address from Selected.
        /// </summary>
        private class ArtifactChooser : RTCDialog
        {
            private readonly ListBox list = new ListBox { Height = 200 };

            public ArtifactChooser(string title, string[] urls)
            {
                Title = title;
                Width = 450;
                SizeToContent = SizeToContent.Height;
                list.ItemsSource = urls;
                DialogButtonPanel buttons = new DialogButtonPanel();
                buttons.SetActionHandler(this);
                // The action button stays disabled until an item is selected, and is disabled
                // again if the selection is cleared.
                buttons.EnableActionButton = false;
                list.SelectionChanged += (sender, e) => buttons.EnableActionButton = list.SelectedItem != null;
                StackPanel panel = new StackPanel { Margin = new Thickness(10) };
                panel.Children.Add(list);
                panel.Children.Add(buttons);
                Content = panel;
            }

            public string Selected
            {
                // The cast gives null when nothing is selected.
                get { return list.SelectedItem as string; }
            }
        }
    }
}
