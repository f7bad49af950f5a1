/*
 * Adds a New Snapshot item to the context menu only when exactly one workspace is selected. The
 * item's command and command binding come from a CreateSnapshotHandler built for that workspace
 * and the selection's parent view.
 */
using System.Collections.Generic;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.explorer.scm.menucontributions
{
    public class WinExplorerNewSnapshotMenuContribution : MenuContribution
    {
        public WinExplorerNewSnapshotMenuContribution()
            :base()
        {

        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // The type check runs before the count check, and both must pass before anything is
            // added.
            if (!selection.AreAllOfType(typeof(WorkspaceWrapper)))
            {
                return;
            }

            if (selection.Count != 1)
                return;

            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Header = ScmWinExplorerResources.NewSnapshot_Menu;
            menuItem.MenuGroup = MenuGroup.GROUP_1;
            menuItem.Relevance = 19;
            menuItem.Icon = FilesystemImageCollection.GetImage("images\\create_snapshot.gif");

            // With a count of 1, index 0 holds the only selected workspace.
            WorkspaceWrapper w = ((object[])selection.SelectedElements)[0] as WorkspaceWrapper;
            CreateSnapshotHandler h = new CreateSnapshotHandler(selection.ParentView, w);
            menuItem.Command = h.Command;
            // Adding the handler's binding to the item lets the command be handled when it is
            // routed from the item itself.
            menuItem.CommandBindings.Add(h.Binding);
            result.Add(menuItem);
        }
    }
}
