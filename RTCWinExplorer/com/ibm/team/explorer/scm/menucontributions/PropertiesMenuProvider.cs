/*
 * Contributes a single Jazz properties menu entry whose visibility is decided from the shared
 * Memoizer and whose action opens the properties dialog for the selected item. GetContributions
 * must run before the entry's visibility callback, because that callback reads the Memoizer stored
 * here.
 */
using System.Collections.Generic;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.data;
using System;
using com.ibm.team.scm.ui.itemssources;

namespace com.ibm.team.explorer.scm.menucontributions {

	internal sealed class PropertiesMenuProvider {

		private Memoizer M;

		internal ICollection<ExplorerMenuItem> GetContributions(Memoizer m) {
			M = m;
			return new List<ExplorerMenuItem>() {
				new ExplorerMenuItem(ScmWinExplorerResources.JAZZ_PROPS, MenuItemType.Menuitem, CanShowProperties, DoProperties,
				                     ScmWinExplorerResources.JAZZ_PROPS_HELP, 75, global::com.ibm.team.foundation.ui.explorer.utils.ExplorerImageCollection.GetImagePath("properties-menu.ico"))
			};
		}

		private bool CanShowProperties (IList<FileItem> items) {
			if (M.PreRequisiteChecksFailed()) {
				return false;
			}

			// Only a single selection qualifies, which keeps DoProperties' use of items[0] valid.
			// The Memoizer answers cover the list it was built with, not this argument.
			if(items.Count == 1) {
				if(M.AllAreShared() || M.AllResourcesIgnored()) {
					return true;
				}
			}
			return false;
		}


		private static void DoProperties (nint hwnd, IList<FileItem> items) {
			ResourcePropertyData.ShowJazzPropertiesDialog(items[0].Path, true);
		}
	}

}
