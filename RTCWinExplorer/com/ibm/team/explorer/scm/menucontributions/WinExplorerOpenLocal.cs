/*
 * Adds an open-local entry to a context menu when exactly one element is selected. File wrappers
 * are used as they are, and symbolic-link wrappers are converted into file wrappers; any other
 * element yields no entry. The entry is bound to the OpenLocalFile command, and a handler built
 * from the wrapper and the parent view supplies both the execute and the can-execute callbacks.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.explorer.scm.commands;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.filemenu.handlers;

namespace com.ibm.team.explorer.scm.menucontributions
{
	/// <summary>
	/// Represents the context menu to support opening local files in windows explorer integration
	/// </summary>
	class WinExplorerOpenLocalMenuContribution : MenuContribution
	{

		public override void CreateMenuItems(Selection selections, ICollection<ContributedMenuItem> result)
		{
			// A null selection or any count other than one contributes nothing.
			if (selections == null || selections.Count != 1) return;
			FileItemWrapper fileItemWrapper = null;
			object selection = selections.SelectedElements[0];
			// Converting symbolic links lets one handler type serve both kinds of element.
			if (selection is FileItemWrapper)
				fileItemWrapper = selection as FileItemWrapper;
			else if (selection is SymbolicLinkItemWrapper)
				fileItemWrapper = (selection as SymbolicLinkItemWrapper).ConvertToFileItemWrapper();
			FileItemOpenLocalHandler handler = null;
			if (null != fileItemWrapper)
			{
				handler = new FileItemOpenLocalHandler(fileItemWrapper, selections.ParentView);
			}
			else
			{
				return;
			}

			// The binding is added to this menu item only, tying the command to this handler
			// instance and this selection.
			CommandBinding cmdIdShowOpenLocal = new CommandBinding(
				WinExplorerFileCommands.OpenLocalFile,
				handler.CmdExecuted,
				handler.CmdCanExecute);

			ContributedMenuItem localMenuItem = new ContributedMenuItem();
			localMenuItem.Command = WinExplorerFileCommands.OpenLocalFile;
			localMenuItem.Header = ScmUILibraryCommonMessages.OpenLocalFile;
			localMenuItem.CommandBindings.Add(cmdIdShowOpenLocal);
			localMenuItem.MenuGroup = MenuGroup.Group2;
			// Section3 within Group2, whereas the open-remote entry uses Section2.
			localMenuItem.Relevance = (int)MenuOrder.Section3;
			result.Add(localMenuItem);
		}
	}
}
