/*
 * Builds name/value rows that describe how a path stands in source control, and shows them in a
 * two-column window. GetProperties finds the sandbox that encloses the path, reads the path's
 * properties once, and adds some rows only when they apply. ShowJazzPropertiesDialog runs
 * GetProperties in the background through OperationUtil and binds the rows to a ListView by the
 * Name and Value property names.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.itemssources
{
    /// <summary>One line of the Jazz properties of a file or folder of a sandbox: a name and its value.</summary>
    public class ResourcePropertyData
    {
        public ResourcePropertyData(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }

        /// <returns>the source control properties of the path: shared, component, repository, remote path, state, lock</returns>
        public static List<ResourcePropertyData> GetProperties(string path, IProgressMonitor monitor)
        {
            // The sandbox is searched for from the path upward. A path outside every sandbox fails
            // here with a not-found error and never reaches the filesystem client.
            string sandbox = SandboxUtil.FindExistingSandboxInParentHieracrchy(path);
            if (sandbox == null)
            {
                throw new ResourceNotFoundException(string.Format(ScmUILibraryCommonMessages.NotInASandbox, path));
            }
            ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path, monitor);
            // These four rows appear for every path. The booleans are shown through bool.ToString,
            // as True or False.
            List<ResourcePropertyData> lines = new List<ResourcePropertyData>
            {
                new ResourcePropertyData(ScmUILibraryCommonMessages.PropertySandbox, sandbox),
                new ResourcePropertyData(ScmUILibraryCommonMessages.PropertyShared, properties.Shared.ToString()),
                new ResourcePropertyData(ScmUILibraryCommonMessages.PropertyIgnored, properties.Ignored.ToString()),
                new ResourcePropertyData(ScmUILibraryCommonMessages.PropertyChanged, properties.Dirty.ToString())
            };
            // The repository, component and remote path rows appear only for a shared path. An
            // unshared path gets just the first four rows, plus the lock row when it applies.
            if (properties.Share != null)
            {
                // The share holds only a repository id, so the client turns that id into a URL for
                // display.
                lines.Add(new ResourcePropertyData(ScmUILibraryCommonMessages.PropertyRepository, FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId)));
                lines.Add(new ResourcePropertyData(ScmUILibraryCommonMessages.PropertyComponent, properties.Share.ComponentName));
                lines.Add(new ResourcePropertyData(ScmUILibraryCommonMessages.PropertyRemotePath, properties.RemotePath));
            }
            // An empty lock owner counts the same as null, so the lock row is added only when an
            // owner name is present.
            if (!string.IsNullOrEmpty(properties.LockedBy))
            {
                lines.Add(new ResourcePropertyData(ScmUILibraryCommonMessages.PropertyLockedBy, properties.LockedBy));
            }
            return lines;
        }

        /// <summary>Shows the properties of the path in a window, modal or not.</summary>
        public static void ShowJazzPropertiesDialog(string path, bool modal)
        {
            List<ResourcePropertyData> lines = null;
            // When loading fails, Run returns false and no window opens; lines is assigned only
            // inside the background run.
            if (!OperationUtil.Run(ScmUILibraryCommonMessages.PropertiesTitle, ScmUILibraryCommonMessages.PropertiesError, monitor => lines = GetProperties(path, monitor)))
            {
                return;
            }
            GridView columns = new GridView();
            // These binding paths must match the Name and Value property names of this class. WPF
            // bindings fail silently, so renaming either property would leave its column blank.
            columns.Columns.Add(new GridViewColumn { Header = ScmUILibraryCommonMessages.PropertyName, DisplayMemberBinding = new System.Windows.Data.Binding("Name") });
            columns.Columns.Add(new GridViewColumn { Header = ScmUILibraryCommonMessages.PropertyValue, DisplayMemberBinding = new System.Windows.Data.Binding("Value") });
            Window window = new Window
            {
                Title = string.Format(ScmUILibraryCommonMessages.PropertiesOf, System.IO.Path.GetFileName(path)),
                Content = new ListView { View = columns, ItemsSource = lines }, Width = 500, Height = 300
            };
            // ShowDialog blocks the caller until the window closes, while Show returns at once.
            if (modal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
    }
}
