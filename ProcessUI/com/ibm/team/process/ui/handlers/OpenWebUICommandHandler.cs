using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;

namespace com.ibm.team.process.ui.handlers
{
    /// <summary>
    /// The "Open Web UI" command of project areas: opens the web UI of each project area selected
    /// in the tree (the command's parameter) through the web client UI provider.
    /// </summary>
    public class OpenWebUICommandHandler
    {
        private readonly DependencyObject parent;

        public OpenWebUICommandHandler(DependencyObject parent, RoutedUICommand command)
        {
            this.parent = parent;
            Binding = new CommandBinding(command, Executed, CanExecute);
        }

        public CommandBinding Binding { get; private set; }

        private void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (ProjectAreaWorkingCopy projectArea in SelectedProjectAreas(e.Parameter as CustomTreeView ?? parent as CustomTreeView))
            {
                ProjectAreaWebUI.Open(projectArea);
            }
        }

        private void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedProjectAreas(e.Parameter as CustomTreeView ?? parent as CustomTreeView).Count > 0;
        }

        private static List<ProjectAreaWorkingCopy> SelectedProjectAreas(CustomTreeView tree)
        {
            List<ProjectAreaWorkingCopy> projectAreas = new List<ProjectAreaWorkingCopy>();
            if (tree != null)
            {
                foreach (object selected in tree.GetSelectedItems())
                {
                    TreeItem item = selected as TreeItem;
                    if (item != null && item.Handle is ProjectAreaWorkingCopy)
                    {
                        projectAreas.Add((ProjectAreaWorkingCopy) item.Handle);
                    }
                }
            }
            return projectAreas;
        }
    }

    /// <summary>The web UI of a project area: its address below the repository URI, opened by the web client UI provider.</summary>
    public static class ProjectAreaWebUI
    {
        /// <returns>&lt;repository URI&gt;/web/projects/&lt;project area name&gt;</returns>
        public static string GetWebURL(ProjectAreaWorkingCopy projectArea)
        {
            return new com.ibm.team.workitem.common.web.location.ProjectLocation(projectArea.Parent, projectArea.DTO.Name, null, null).WebURL.AbsoluteUri;
        }

        public static void Open(ProjectAreaWorkingCopy projectArea)
        {
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(GetWebURL(projectArea), projectArea.DisplayName, projectArea.DTO.ItemId);
        }
    }
}
