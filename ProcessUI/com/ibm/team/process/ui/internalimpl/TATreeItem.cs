using System;
using com.ibm.team.foundation.ui;
using com.ibm.team.process.common;

namespace com.ibm.team.process.ui.internalimpl
{
    /// <summary>
    /// The kinds of items of the Repository Connections tree. The dispatch of the view names them
    /// by the menu they open: REPOSITORY is the "Repository Connections" folder, STREAM a repository
    /// connection, ROOT the "Project Areas" folder and RTCPROJECTAREAITEM a project area.
    /// </summary>
    public enum TATreeItemType
    {
        parent,
        repo,
        projectAreaParent,
        projectArea,
        QUERY,
        PROJECT_SANDBOX,

        REPOSITORY = parent,
        STREAM = repo,
        ROOT = projectAreaParent,
        RTCPROJECTAREAITEM = projectArea
    }

    /// <summary>An item of another plug-in whose children are computed again each time it expands.</summary>
    public interface IRecalculableChildrenTATreeItem
    {
    }

    /// <summary>
    /// An item of the Repository Connections tree (a folder, a repository connection or a project
    /// area) with its login or project area state and the order of its group among the roots.
    /// </summary>
    public class TATreeItem : TreeItem
    {
        public TATreeItem(string name, TATreeItemType type, Uri image, object handle)
            : this(name, type, image, null, handle, false)
        {
        }

        /// <param name="state">a repository: logged in; a project area: not in its initial state (as the image shows)</param>
        public TATreeItem(string name, TATreeItemType type, Uri image, TreeItem parent, object handle, bool state)
            : base(name, image, parent, handle)
        {
            Type = type;
        }

        public TATreeItemType Type { get; private set; }

        public int GroupOrder { get; set; }

        /// <summary>Shows the login state of a repository item: its image.</summary>
        public void UpdateRepositoryState(bool loggingIn, bool loggedIn, bool error, bool loggedOut, bool cancelled, string message)
        {
            Image = ProcessImageCollection.GetImageUri(loggedIn && !loggedOut ? "repository_logged_in.gif" : "repository_rep.gif");
        }

        /// <summary>Shows the name and state of a project area item after the project area was read again.</summary>
        public void UpdateProjectAreaInformation(ProjectAreaWorkingCopy projectArea)
        {
            Handle = projectArea;
            Name = projectArea.DisplayName;
            Image = ProcessImageCollection.GetImageUri(projectArea.State == ProjectAreaState.INITIALIZED ? "projectarea_obj.gif" : "uninitialized_pa_obj.gif");
        }
    }
}
