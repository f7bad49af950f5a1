/*
 * Builds the conflict-resolution and download-latest entries for a file context menu and runs the
 * source-control action the user picks. GetContributions must run first: it stores the Memoizer
 * that every enable check queries, returns a "Resolve Conflict" popup plus a "Download Latest"
 * item, and hangs five resolve sub-items under the popup. The popup's enable check depends on its
 * children, and each child's check combines selection facts from the Memoizer. Each action follows
 * one pattern: a blocking, cancellable OperationRunner shows a progress dialog,
 * ScmWinExplorerUtils.PreOp resolves the sandbox, and a completion delegate posts a handler for
 * the first selected path to the dialog's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.handlers;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.explorer.scm.menucontributions
{
	/// <summary>
	/// Keeps the Memoizer and the submenu list between GetContributions and the enable callbacks
	/// the menu invokes later, so one instance serves one GetContributions call at a time.
	/// </summary>
	internal sealed class ResolveConflictMenuContribution
	{
		/// <summary>
		/// Selection facts set by GetContributions; the enable checks read it instead of inspecting
		/// the items argument, which they use only for its count. It stays null until
		/// GetContributions runs, so a check called earlier would fail on the first _m access.
		/// </summary>
		private Memoizer _m;
		/// <summary>
		/// Resolve submenu read by CanShowResolveMenuItem; null until GetContributions reaches its
		/// assignment.
		/// </summary>
		private IList<ExplorerMenuItem> _subMenuItems;

		/// <summary>
		/// Returns only the popup and the download item; the five resolve entries reach the menu
		/// only through the popup's ChildMenuItems.
		/// </summary>
		public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
		{
			_m = m;
			ExplorerMenuItem resolveConflictPopupmenu =
				new ExplorerMenuItem(ScmWinExplorerResources.ResolveConflict, // label
				                     MenuItemType.Popupitem, // menuItemType
				                     CanShowResolveMenuItem, // shouldEnable
				                     DoResolve, // doAction
				                     string.Empty,
				                     // helpbody
				                     57, // orderHint
				                     string.Empty // helpcategory
			                                     );
			IList<ExplorerMenuItem> menuItems = new List<ExplorerMenuItem>
			{
				resolveConflictPopupmenu,

				new ExplorerMenuItem(ScmWinExplorerResources.DOWNLOAD_LATEST, // label
				                     MenuItemType.Menuitem, // menuItemType
				                     CanShowDownloadLatest, // shouldEnable
				                     DoDownloadLatest,
				                     // doAction
				                     ScmWinExplorerResources.DOWNLOAD_LATEST_HELP,
				                     // helpbody
				                     53, // orderHint
				                     string.Empty // helpcategory
				                     )
			};
			// The submenu is built after the top-level list exists, and until this assignment
			// CanShowResolveMenuItem reports false because the field is still null.
			_subMenuItems = GetSubMenuItems();
			resolveConflictPopupmenu.ChildMenuItems = _subMenuItems;
			return menuItems;
		}

		/// <summary>
		/// The order hints are 1, 2, 2, 2 and 3, so Proposed, Mine and Merged share a hint and the
		/// hint alone does not order them among themselves.
		/// </summary>
		private List<ExplorerMenuItem> GetSubMenuItems()
		{
			List<ExplorerMenuItem> m = new List<ExplorerMenuItem>
			{
				new ExplorerMenuItem(ScmWinExplorerResources.AUTO_RESOLVE, // label
				                     MenuItemType.Menuitem,
				                     // menuItemType
				                     CanShowAutoResolve, // shouldEnable
				                     DoAutoResolve, //doAction
				                     ScmWinExplorerResources.AUTO_RESOLVE_HELP,
				                     // helpbody
				                     1, // orderHint
				                     string.Empty // helpcategory
				                     ),
				new ExplorerMenuItem(ScmWinExplorerResources.RESOLVE_PROPOSED, // label
				                     MenuItemType.Menuitem,
				                     // menuItemType
				                     CanShowResolveProposed, // shouldEnable
				                     DoResolveProposed, // doAction
				                     ScmWinExplorerResources.RESOLVE_PROPOSED_HELP,
				                     // helpbody
				                     2, // orderHint
				                     string.Empty // helpcategory
				                     ),
				new ExplorerMenuItem(ScmWinExplorerResources.RESOLVE_MINE, // label
				                     MenuItemType.Menuitem,
				                     // menuItemType
				                     CanShowResolveMine, // shouldEnable
				                     DoResolveMine, // doAction
				                     ScmWinExplorerResources.RESOLVE_MINE_HELP,
				                     // helpbody
				                     2, // orderHint
				                     string.Empty // helpcategory
				                     ),
				new ExplorerMenuItem(ScmWinExplorerResources.RESOLVE_MERGED, // label
				                     MenuItemType.Menuitem,
				                     // menuItemType
				                     CanShowResolveMerged, // shouldEnable
				                     DoResolveMerged, // doAction
				                     ScmWinExplorerResources.RESOLVE_MERGED_HELP,
				                     // helpbody
				                     2, // orderHint
				                     string.Empty // helpcategory
				                     ),
				new ExplorerMenuItem(FileSystemUILibraryConstants.OpenInCompareEditor,
				                     // label
				                     MenuItemType.Menuitem,
				                     // menuItemType
				                     CanShowCompareEditorForMerge, // shouldEnable
				                     DoStartCompareEditorForMerge, // doAction
				                     ScmWinExplorerResources.MergeHelp,
				                     // helpbody
				                     3, // orderHint
				                     string.Empty // helpcategory
				                     )
			};
			return m;
		}

		/// <summary>
		/// The popup is enabled when at least one child is, and it is disabled when there are no
		/// children. For example, a single shared folder in conflict passes the Auto, Proposed,
		/// Mine and Merged checks but fails the compare-editor check (AllAreFiles), so the popup
		/// still shows. The loop stops at the first enabled child.
		/// </summary>
		private bool CanShowResolveMenuItem(IList<FileItem> items)
		{
			if (_subMenuItems == null)
				return false;
			foreach (ExplorerMenuItem menuItem in _subMenuItems)
			{
				if (menuItem.ShouldEnable(items))
					return true;
			}
			return false;
		}

		#region Resolve

		// Stub, currently does nothing
		private static void DoResolve(IntPtr hwnd, IList<FileItem> items) {}

		#endregion

		#region Download Latest

		/// <summary>
		/// Requires at most one item that is a shared, un-ignored, non-new, non-symlink file with
		/// one interesting state. An empty selection passes the count check, so the Memoizer
		/// answers decide that case.
		/// </summary>
		private bool CanShowDownloadLatest(IList<FileItem> items)
		{
			if (_m.PreRequisiteChecksFailed())
				return false;
			if (items.Count > 1)
				return false;
			if (_m.AllAreShared() && _m.AllAreFiles() && _m.AllResourcesUnIgnored() && _m.AllHaveOneInterestingState()
				&& _m.NoneAreNew() && _m.NoneAreSymlinks())
				return true;
			return false;
		}

		/// <summary>
		/// This is the only instance action method, because it passes this rather than the progress
		/// dialog to the handler's ExecuteCommandExplicitly.
		/// </summary>
		private void DoDownloadLatest(IntPtr hwnd, IList<FileItem> items)
		{
			// The dialog has no owner window (null); its Dispatcher is later used for the error
			// dialog and the UI delegate.
			ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(
				null, ScmWinExplorerResources.DOWNLOAD_LATEST);

			// Blocking keeps the menu action waiting on the operation, and CanCancel lets the user
			// stop PreOp, which the completion delegate sees as isCancelled.
			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> op = new OperationRunner
				<SCMDelegateInParms, SCMDelegateOutParms>(progressMonitorDialog)
			{
				IsBlocking = true,
				CanCancel = true
			};
			// Work delegate: monitor is reassigned to what BeginWork returns, so the finally calls
			// Done on that monitor even when PreOp throws. PreOp reports through a
			// SubProgressMonitor of 100 on it and returns the out-parameters carrying the Sandbox.
			op.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
			{
				try
				{
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
					return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
				}
				finally
				{
					monitor.Done();
				}
			}, new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher), delegate(SCMDelegateInParms inparms,
			                                                                             SCMDelegateOutParms outparms,
			                                                                             bool isCancelled, Exception e)
			{
				// Cancellation is checked before the error so a cancelled run shows no error
				// dialog, and a reported exception stops the action before any outparms use.
				if (isCancelled)
					return;

				if (e != null)
				{
					ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
					return;
				}

				if (inparms == null || outparms == null)
					return;

				// The handler is created on the dispatcher's thread without waiting. Only Paths[0]
				// is used, which matches the enable check allowing at most one item.
				ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
				{
					DownloadFromDefaultFlowTargetHandler handler =
						new DownloadFromDefaultFlowTargetHandler(outparms.Sandbox, inparms.Paths[0]);
					handler.ExecuteCommandExplicitly(this);
				}
					);
			});
		}

		#endregion

		#region Resolve Mine

		/// <summary>
		/// Allows at most one shared item in conflict, with no file check, so folders qualify.
		/// Auto, Proposed and Merged reuse this rule, so changing it changes all four entries.
		/// </summary>
		private bool CanShowResolveMine(IList<FileItem> items)
		{
			if (_m.PreRequisiteChecksFailed())
				return false;
			if (items.Count > 1)
				return false;
			if (_m.AllAreShared() && _m.AllAreInConflict())
				return true;
			return false;
		}

		/// <summary>
		/// Static like the other resolve actions; the handler gets the progress dialog as its
		/// ExecuteCommandExplicitly argument. Only the dialog title and handler type separate it
		/// from the Proposed, Merged and Auto actions.
		/// </summary>
		private static void DoResolveMine(IntPtr hwnd, IList<FileItem> items)
		{
			ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(
				null, FileSystemUILibraryConstants.ResolveWithMine);

			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> op = new OperationRunner
				<SCMDelegateInParms, SCMDelegateOutParms>(progressMonitorDialog)
			{
				IsBlocking = true,
				CanCancel = true
			};
			op.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
			{
				try
				{
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
					return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
				}
				finally
				{
					monitor.Done();
				}
			}, new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher), delegate(SCMDelegateInParms inparms,
			                                                                             SCMDelegateOutParms outparms,
			                                                                             bool isCancelled, Exception e)
			{
				if (isCancelled)
					return;

				if (e != null)
				{
					ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
					return;
				}

				if (inparms == null || outparms == null)
					return;

				// Runs after PreOp succeeded, so outparms.Sandbox is the sandbox holding the path
				// passed to the Mine handler.
				ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
				{
					ResolveWithMineVersionableHandler command =
						new ResolveWithMineVersionableHandler(outparms.Sandbox, inparms.Paths[0]);
					command.ExecuteCommandExplicitly(progressMonitorDialog);
				}
					);
			});
		}

		#endregion

		#region Resolve Proposed

		/// <summary>
		/// Same selection rule as Resolve Mine.
		/// </summary>
		private bool CanShowResolveProposed(IList<FileItem> items)
		{
			return CanShowResolveMine(items);
		}

		/// <summary>
		/// Same flow as DoResolveMine, but its handler resolves the first path with the proposed
		/// version.
		/// </summary>
		private void DoResolveProposed(IntPtr hwnd, IList<FileItem> items)
		{
			ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(
				null, FileSystemUILibraryConstants.ResolveWithProposed);

			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> op =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progressMonitorDialog)
				{
					IsBlocking = true,
					CanCancel = true
				};
			op.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
			{
				try
				{
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
					return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
				}
				finally
				{
					monitor.Done();
				}
			}, new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher), delegate(SCMDelegateInParms inparms,
			                                                                             SCMDelegateOutParms outparms,
			                                                                             bool isCancelled, Exception e)
			{
				if (isCancelled)
					return;

				if (e != null)
				{
					ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
					return;
				}
				if (inparms == null || outparms == null)
					return;

				ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
				{
					ResolveWithProposedVersionableHandler command =
						new ResolveWithProposedVersionableHandler(outparms.Sandbox, inparms.Paths[0]);
					command.ExecuteCommandExplicitly(progressMonitorDialog);
				});
			});
		}

		#endregion

		#region Resolve Merged

		/// <summary>
		/// Same selection rule as Resolve Mine.
		/// </summary>
		private bool CanShowResolveMerged(IList<FileItem> items)
		{
			return CanShowResolveMine(items);
		}

		/// <summary>
		/// Same flow as DoResolveMine, but its handler marks the first path as merged.
		/// </summary>
		private static void DoResolveMerged(IntPtr hwnd, IList<FileItem> items)
		{
			ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(
				null, FileSystemUILibraryConstants.ResolveAsMerged);

			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> op =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progressMonitorDialog)
				{
					IsBlocking = true,
					CanCancel = true
				};
			op.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
			{
				try
				{
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
					return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
				}
				finally
				{
					monitor.Done();
				}
			}, new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher), delegate(SCMDelegateInParms inparms,
			                                                                             SCMDelegateOutParms outparms,
			                                                                             bool isCancelled, Exception e)
			{
				if (isCancelled)
					return;

				if (e != null)
				{
					ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
					return;
				}
				if (inparms == null || outparms == null)
					return;

				ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
				{
					ResolveAsMergedVersionableHandler command =
						new ResolveAsMergedVersionableHandler(outparms.Sandbox, inparms.Paths[0]);
					command.ExecuteCommandExplicitly(progressMonitorDialog);
				});
			});
		}

		#endregion

		#region Auto Resolve

		/// <summary>
		/// Same selection rule as Resolve Mine.
		/// </summary>
		private bool CanShowAutoResolve(IList<FileItem> items)
		{
			return CanShowResolveMine(items);
		}

		/// <summary>
		/// Same flow as DoResolveMine, but its handler runs automatic resolution on the first path.
		/// </summary>
		private static void DoAutoResolve(IntPtr hwnd, IList<FileItem> items)
		{
			ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(
				null, FileSystemUILibraryConstants.AutoResolveTitle);

			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> op =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progressMonitorDialog)
				{
					IsBlocking = true,
					CanCancel = true
				};
			op.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
			{
				try
				{
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
					return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
				}
				finally
				{
					monitor.Done();
				}
			}, new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher), delegate(SCMDelegateInParms inparms,
			                                                                             SCMDelegateOutParms outparms,
			                                                                             bool isCancelled, Exception e)
			{
				if (isCancelled)
					return;

				if (e != null)
				{
					ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
					return;
				}
				if (inparms == null || outparms == null)
					return;

				ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
				{
					AutoResolveVersionableHandler command =
						new AutoResolveVersionableHandler(outparms.Sandbox, inparms.Paths[0]);
					command.ExecuteCommandExplicitly(progressMonitorDialog);
				}
					);
			});
		}

		#endregion

		#region Conflicts Compare Editor

		/// <summary>
		/// Stricter than the other resolve checks: it needs exactly one item, so an empty selection
		/// fails here, and that item must be a shared file in conflict.
		/// </summary>
		private bool CanShowCompareEditorForMerge(IList<FileItem> items)
		{
			if (_m.PreRequisiteChecksFailed())
				return false;
			if (items.Count == 1 && _m.AllAreShared() && _m.AllAreFiles() && _m.AllAreInConflict())
				return true;
			return false;
		}

		/// <summary>
		/// Uses the same PreOp pattern, but ends by opening a compare view instead of running a
		/// resolve handler.
		/// </summary>
		private static void DoStartCompareEditorForMerge(IntPtr hwnd, IList<FileItem> items)
		{
			ProgressMonitorDialog progressMonitorDialog = new ProgressMonitorDialog(
				null, ScmWinExplorerResources.GET_SANDBOX_FOR_PATH);

			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> op =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(progressMonitorDialog)
				{
					IsBlocking = true,
					CanCancel = true
				};
			op.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
			{
				try
				{
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
					return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
				}
				finally
				{
					monitor.Done();
				}
			}, new SCMDelegateInParms(items, progressMonitorDialog.Dispatcher), delegate(SCMDelegateInParms inparms,
			                                                                             SCMDelegateOutParms outparms,
			                                                                             bool isCancelled, Exception e)
			{
				if (isCancelled)
					return;

				if (e != null)
				{
					ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
					return;
				}
				if (inparms == null || outparms == null)
					return;
				ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
				{
					// Guards against a null first path before opening the compare, which the other
					// actions do not do.
					if (inparms.Paths[0] == null)
						return;
					// Opens the conflict compare for the single file in the sandbox found by
					// PreOp.
					FilesystemUtil.ConflictCompareWithProgress(outparms.Sandbox, inparms.Paths[0]);
				}
					);
			});
		}

		#endregion
	}
}
