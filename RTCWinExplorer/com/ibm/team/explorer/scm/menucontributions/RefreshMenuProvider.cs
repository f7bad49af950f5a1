/*
 * Contributes one Refresh menu entry that is shown when the cached selection checks pass and that
 * refreshes the whole selection through the SCM utilities. GetContributions stores the Memoizer
 * that CanShowRefresh later reads, so it must be called first.
 */
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.data;
using System.Collections.Generic;

namespace com.ibm.team.explorer.scm.menucontributions {
	
	internal sealed class RefreshMenuProvider {

		private Memoizer M;

		public ICollection<ExplorerMenuItem> GetContributions(Memoizer m) {
			M = m;
			return new List<ExplorerMenuItem>() { 
				new ExplorerMenuItem(ScmWinExplorerResources.REFRESH, MenuItemType.Menuitem, CanShowRefresh, DoRefresh, 
				                 ScmWinExplorerResources.REFRESH_HELP, 75, global::com.ibm.team.foundation.ui.explorer.utils.ExplorerImageCollection.GetImagePath("refresh-menu.ico"))
			};
		}

		private bool CanShowRefresh(IList<FileItem> items) {
			if (M.PreRequisiteChecksFailed()) { 
				return false; 
			}
			// Unlike the properties entry, any number of items qualifies, as long as all are
			// shared or all are ignored.
			if (M.AllAreShared() || M.AllResourcesIgnored()) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Passes the whole selection to the refresh call.
		/// </summary>
		private static void DoRefresh(nint hwnd, IList<FileItem> items) {
			ScmWinExplorerUtils.RefreshItemsInScmWithLogin(items);
		}
	}

}
