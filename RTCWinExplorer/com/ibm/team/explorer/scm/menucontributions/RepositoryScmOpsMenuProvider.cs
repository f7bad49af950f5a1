/*
 * Builds the move, move-in-repository and rename entries of the shell context menu, with the
 * visibility check and the action behind each. GetContributions and its basic-mode variant store
 * the Memoizer they receive in _m, and the CanShow checks answer from that stored object, so one
 * of those methods must run before any check is evaluated. Each action follows the same path: a
 * cancellable OperationRunner shows a progress dialog while ScmWinExplorerUtils.PreOp resolves the
 * sandbox for the selected paths in the background. The completion callback then reports errors
 * or, on success, hands the sandbox and paths to a move or rename utility on the dialog's
 * dispatcher.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;

#endregion

namespace com.ibm.team.explorer.scm.menucontributions
{
	/// <summary>
	/// This class abstracts access to remaining SCM related operations in the context of repository.
	/// </summary>
	internal sealed class RepositoryScmOpsMenuProvider
	{
		/// <summary>
		/// private
		/// </summary>
		private Memoizer _m;

		/// <summary>
		/// Gets the ICollection&lt;ExplorerMenuItem&gt; for given service and selection
		/// </summary>
		/// <param name="m"></param>
		/// <returns>ICollection&lt;ExplorerMenuItem&gt; for the given selection</returns>
		public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
		{
			// Replaces the Memoizer from any earlier call; the CanShow checks read selection state
			// from this field and use their items argument only for the item count.
			_m = m;

			// Full mode offers three entries, each pairing a CanShow predicate with its Do action,
			// an icon and the same value 65.
			List<ExplorerMenuItem> explorerMenuItems = new List<ExplorerMenuItem>()
			                                           	{
			                                           		new ExplorerMenuItem(
			                                           			ScmWinExplorerResources.MOVE,
			                                           			MenuItemType.Menuitem,
			                                           			CanShowMoveInSandboxHandler2,
			                                           			DoMoveInSandboxHandler,
			                                           			ScmWinExplorerResources.MOVE_HELP,
			                                           			65,
			                                           			ExplorerImageCollection.GetImagePath("move-menu.ico")),

			                                           		new ExplorerMenuItem(
			                                           			ScmWinExplorerResources.MOVE_IN_REPOSITORY,
			                                           			MenuItemType.Menuitem,
			                                           			CanShowMoveInRepositoryHandler,
			                                           			DoMoveInRepositoryHandler,
			                                           			ScmWinExplorerResources.MOVE_HELP,
			                                           			65,
			                                           			ExplorerImageCollection.GetImagePath("move-menu.ico")),

			                                           		new ExplorerMenuItem(
			                                           			ScmWinExplorerResources.RENAME,
			                                           			MenuItemType.Menuitem,
			                                           			CanShowRenameInRepositoryHandler2,
			                                           			DoRenameInRepositoryHandler,
			                                           			ScmWinExplorerResources.RENAME_HELP,
			                                           			65,
			                                           			ExplorerImageCollection.GetImagePath("rename-menu.ico"))
			                                           	};
			return explorerMenuItems;
		}

		/// <summary>
		/// Gets the ICollection&lt;ExplorerMenuItem&gt; for given service and selection
		/// </summary>
		/// <param name="m"></param>
		/// <returns>ICollection&lt;ExplorerMenuItem&gt; for the given selection</returns>
		public ICollection<ExplorerMenuItem> GetContributionsForBasicMode(Memoizer m)
		{
			_m = m;

			// Basic mode offers the same entries minus move-in-repository.
			List<ExplorerMenuItem> explorerMenuItems = new List<ExplorerMenuItem>()
			                                           	{
			                                           		new ExplorerMenuItem(
			                                           			ScmWinExplorerResources.MOVE,
			                                           			MenuItemType.Menuitem,
			                                           			CanShowMoveInSandboxHandler2,
			                                           			DoMoveInSandboxHandler,
			                                           			ScmWinExplorerResources.MOVE_HELP,
			                                           			65,
			                                           			ExplorerImageCollection.GetImagePath("move-menu.ico")),
			                                           		new ExplorerMenuItem(
			                                           			ScmWinExplorerResources.RENAME,
			                                           			MenuItemType.Menuitem,
			                                           			CanShowRenameInRepositoryHandler2,
			                                           			DoRenameInRepositoryHandler,
			                                           			ScmWinExplorerResources.RENAME_HELP,
			                                           			65,
			                                           			ExplorerImageCollection.GetImagePath("rename-menu.ico"))
			                                           	};
			return explorerMenuItems;
		}

		/// <summary>
		/// validation method
		/// </summary>
		/// <param name="items">items</param>
		/// <returns>true if its shared and unignored
		/// </returns>
		internal bool CanShowMoveInSandboxHandler2(IList<FileItem> items)
		{
			// A failed prerequisite hides the entry before any selection test runs.
			if (_m.PreRequisiteChecksFailed())
				return false;

			// && binds tighter than ||, so this reads: all shared, and either all folders with
			// none top-level or all files. Example: one file plus one folder fails both
			// alternatives and the entry stays hidden; a single top-level folder fails as well.
			if (_m.AllAreShared() &&
			    (_m.AllAreFolders() &&
			     _m.NoneAreTopLevelFolders() ||
			     _m.AllAreFiles()))
			{
				// A selection that qualifies is still hidden if any resource is ignored.
				if (_m.AllResourcesUnIgnored())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// background op
		/// </summary>
		/// <param name="items">items</param>
		/// <param name="hwnd">hwnd</param>
		internal void DoMoveInSandboxHandler(IntPtr hwnd, IList<FileItem> items)
		{
			// The progress dialog label depends on whether the client runs in work-area mode.
			string operationLabel = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.WorkAreaMode)
			                        	? ScmWinExplorerResources.GET_WORKAREA_FOR_PATH
			                        	: ScmWinExplorerResources.GET_SANDBOX_FOR_PATH;
			ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, operationLabel);
			// The runner drives the dialog, and a cancel by the user reaches the completion
			// callback as isCancelled.
			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
					{
						IsBlocking = true,
						CanCancel = true
					};

			runner.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
			           	{
			           		try
			           		{
			           			// BeginWork opens the task on the monitor; PreOp reports through a
			           			// sub-monitor of it and returns the out parameters that carry the
			           			// resolved sandbox.
			           			monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);

			           			return ScmWinExplorerUtils.PreOp(inparms,
			           			                                 new SubProgressMonitor(monitor, 100));
			           		}
			           		finally
			           		{
			           			// Done sits in finally so the monitor is closed even when PreOp
			           			// throws.
			           			monitor.Done();
			           		}
			           	},
			           new SCMDelegateInParms(
			           	items,
			           	viewer.Dispatcher),
			           delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
			           	{
			           		// Cancellation is tested first, so a cancelled run shows no error
			           		// dialog even if it also failed.
			           		if (isCancelled)
			           			return;

			           		if (e != null)
			           		{
			           			ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
			           			return;
			           		}
			           		// A null result with no exception ends the operation without any
			           		// message.
			           		if (null == outparms)
			           		{
			           			return;
			           		}
			           	    // The move runs as a non-blocking delegate on the dispatcher and
			           	    // receives every selected path, so a multi-item selection is moved in
			           	    // one call.
			           	    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
			           	                                                 delegate
			           	                                                 	{
			           	                                                 		MoveFilesUtility.MoveFilesOrFolders(
			           	                                                 			outparms.Sandbox, inparms.Paths);
			           	                                                 	});
			           	});
		}


		/// <summary>
		/// validation method
		/// </summary>
		/// <param name="items">selection</param>
		/// <returns>true if its shared and unignored
		/// </returns>
		internal bool CanShowMoveInRepositoryHandler(IList<FileItem> items)
		{
			if (_m.PreRequisiteChecksFailed())
				return false;

			// Exactly one item is required, which lets the action work on Paths[0] alone.
			if (items.Count != 1)
				return false;

			if (!_m.AllAreShared()) return false;

			// A top-level item passes only when AllAreTopLevelFoldersAndNotLoadedAs also holds.
			if (_m.HasTopLevelItem() && !_m.AllAreTopLevelFoldersAndNotLoadedAs())
				return false;

			// Any selection for which HasDotJazzFolders reports true is rejected.
			if (_m.HasDotJazzFolders()) return false;

			// The symlink test is applied only when a top-level item is present; without one it is
			// skipped.
			if (_m.HasTopLevelItem() && !_m.NoneAreSymlinks()) return false;

			return true;
		}


		/// <summary>
		/// background op
		/// </summary>
		/// <param name="items">items</param>
		/// <param name="hwnd">unmanaged handle</param>
		internal void DoMoveInRepositoryHandler(IntPtr hwnd, IList<FileItem> items)
		{
			string operationLabel = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.WorkAreaMode)
			                        	? ScmWinExplorerResources.GET_WORKAREA_FOR_PATH
			                        	: ScmWinExplorerResources.GET_SANDBOX_FOR_PATH;
			ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, operationLabel);
			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
					{
						IsBlocking = true,
						CanCancel = true
					};

			runner.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
			           	{
			           		try
			           		{
			           			monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);

			           			return ScmWinExplorerUtils.PreOp(inparms,
			           			                                 new SubProgressMonitor(monitor, 100));
			           		}
			           		finally
			           		{
			           			monitor.Done();
			           		}
			           	},
			           new SCMDelegateInParms(
			           	items,
			           	viewer.Dispatcher),
			           delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
			           	{
			           		if (isCancelled)
			           			return;
			           		if (e != null)
			           		{
			           			ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
			           			return;
			           		}
			           		if (null == outparms)
			           		{
			           			return;
			           		}
			           		ScmWinExplorerUtils.RunNonBlockingUiDelegate(viewer.Dispatcher,
			           		                                             delegate
			           		                                             	{
			           		                                             		// Only the first path is moved, together with the
			           		                                             		// share directory that PreOp returned; the
			           		                                             		// single-item check in
			           		                                             		// CanShowMoveInRepositoryHandler makes that the
			           		                                             		// whole selection.
			           		                                             		MoveInRepositoryUtility.
			           		                                             			MoveResourcesInRepository(outparms.Sandbox,
			           		                                             			                          outparms.Sharedir,
			           		                                             			                          inparms.Paths[0]);

			           		                                             	});

			           	});
		}
        /// <summary>
        /// validation method
        /// </summary>
        /// <param name="items">items</param>
        /// <returns>true if its shared and unignored=User is authenticated and connected, and Version control is enabled for the selection.
        /// </returns>
        internal bool CanShowRenameInRepositoryHandler2(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed()) 
                return false;

            // A single item is required because the action renames Paths[0] only.
            if (items.Count != 1) 
                return false;

            // Top-level items must meet two conditions beyond the shared, unignored and
            // no-interesting-state tests that other items face:
            // AllAreTopLevelFoldersAndNotLoadedAs and NoneAreStructurallyUnresolved.
            if (_m.HasTopLevelItem())
            {
                if (_m.AllAreShared() &&
                _m.AllResourcesUnIgnored() &&
                _m.AllAreTopLevelFoldersAndNotLoadedAs() && 
                _m.NoneHaveAnyInterestingState() &&
                _m.NoneAreStructurallyUnresolved() ) 
                {
                    return true;
                }
            }
            else if (_m.AllAreShared() && _m.AllResourcesUnIgnored() && _m.NoneHaveAnyInterestingState())
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// background op
		/// </summary>
		/// <param name="items">items</param>
		/// <param name="hwnd">unmanaged handle</param>
		internal void DoRenameInRepositoryHandler(IntPtr hwnd, IList<FileItem> items)
		{
			string operationLabel = ClientEnvironment.ModeOfOperation.Equals(ModeOfOperation.WorkAreaMode)
			                        	? ScmWinExplorerResources.GET_WORKAREA_FOR_PATH
			                        	: ScmWinExplorerResources.GET_SANDBOX_FOR_PATH;
			ProgressMonitorDialog viewer = new ProgressMonitorDialog(null, operationLabel);
			OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> runner =
				new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
					{
						IsBlocking = true,
						CanCancel = true
					};
			runner.Run(delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
			           	{
			           		try
			           		{
			           			monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);

			           			return ScmWinExplorerUtils.PreOp(inparms,
			           			                                 new SubProgressMonitor(monitor, 100));
			           		}
			           		finally
			           		{
			           			monitor.Done();
			           		}
			           	},
			           new SCMDelegateInParms(
			           	items,
			           	viewer.Dispatcher),
			           delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
			           	{
			           		if (isCancelled)
			           			return;

			           		if (e != null)
			           		{
			           			ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
			           			return;
			           		}
			           		if (null == outparms)
			           		{
			           			return;
			           		}
			           		ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher,
			           		                                             delegate
			           		                                             	{
			           		                                             		// Folder versus file is decided from the live
			           		                                             		// file-system attributes, not from the Memoizer.
			           		                                             		bool isDirectory = false;
			           		                                             		try
			           		                                             		{
			           		                                             			FileInfo fileInfo = new FileInfo(inparms.Paths[0]);
			           		                                             			// Masking keeps only the Directory bit, so a
			           		                                             			// read-only hidden folder still matches: (Directory
			           		                                             			// | ReadOnly | Hidden) & Directory equals Directory.
			           		                                             			if (
			           		                                             				(fileInfo.Attributes & FileAttributes.Directory).Equals(
			           		                                             					FileAttributes.Directory))
			           		                                             				isDirectory = true;
			           		                                             		}
			           		                                             		catch (Exception ex)
			           		                                             		{
			           		                                             			// A failure reading the attributes is only traced;
			           		                                             			// isDirectory stays false and the rename goes ahead
			           		                                             			// treating the path as a file.
			           		                                             			RTCTrace.Msg(TraceLevel.Error, ex);
			           		                                             		}
			           		                                             		RenameFilesUtility.RenameFileOrFolder(
			           		                                             			outparms.Sandbox, inparms.Paths[0], isDirectory);
			           		                                             	});
			           	});
		}
	}
}
