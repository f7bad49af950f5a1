/*
 * Adds an open-remote entry to a context menu when exactly one file wrapper is selected.
 * Symbolic-link wrappers are not converted here, unlike in the open-local contribution, so they
 * and every other element type get no entry. The handler is always built with refreshBeforeOpen
 * set to true, and its callbacks are bound to the OpenRemoteFile command on the item.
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
	/// Represents the context menu to support opening remote files in windows explorer integration
	/// </summary>
	class WinExplorerOpenRemoteMenuContribution : MenuContribution
	{

		public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
		{
			if (selection == null || selection.Count != 1) return;
			FileItemWrapper fileItemWrapper = null;
			bool refreshBeforeOpen = true;          
			// as yields null for any other element type, which ends the method at the check below.
			fileItemWrapper = selection.SelectedElements[0] as FileItemWrapper;
			if (null == fileItemWrapper)
			{
				return;
			}
	
			// The third argument is the refreshBeforeOpen flag, which is true on every call.
			FileItemOpenRemoteHandler handler = new FileItemOpenRemoteHandler(fileItemWrapper, selection.ParentView, refreshBeforeOpen);

			CommandBinding cmdIdShowOpenRemote = new CommandBinding(
				WinExplorerFileCommands.OpenRemoteFile,
				handler.CmdExecuted,
				handler.CmdCanExecute);

			ContributedMenuItem remoteMenuItem = new ContributedMenuItem();
			remoteMenuItem.Command = WinExplorerFileCommands.OpenRemoteFile;
			remoteMenuItem.Header = ScmUILibraryCommonMessages.OpenRemoteFile;
			remoteMenuItem.CommandBindings.Add(cmdIdShowOpenRemote);
			remoteMenuItem.MenuGroup = MenuGroup.Group2;
			// Section2 within Group2, next to the open-local entry's Section3.
			remoteMenuItem.Relevance = (int)MenuOrder.Section2;
			result.Add(remoteMenuItem);
		}
	}
}
