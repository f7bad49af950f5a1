/*
 * Downloads the latest version of a shared sandbox file from the workspace or stream it flows to,
 * then lets the user save a copy. ExecuteCommandExplicitly passes DoDownloadLatest as a delegate
 * to FilesystemUtil.DoLoginOperation, along with the sandbox and the file path. DoDownloadLatest
 * runs a blocking, cancelable operation with several steps: it reads the file's share properties,
 * resolves the flow target, looks up the remote item and downloads its content to a local path.
 * That path is held in a local variable shared by the work lambda and the completion lambda. The
 * completion lambda passes the path to HandleFileSave, which shows the save dialog and can open
 * the file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.explorer.scm.commands;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;
using com.ibm.team.repository.common;

namespace com.ibm.team.explorer.scm.handlers {
	internal sealed class DownloadFromDefaultFlowTargetHandler : OperationCommandHandler {
		/// <summary>
		/// Set once in the constructor and used both by the login step and by every remote lookup
		/// in DoDownloadLatest.
		/// </summary>
		private readonly string _sandbox;
		private readonly string _localFilePath;

		public DownloadFromDefaultFlowTargetHandler(string sandbox, string localFilePath)
			: base(null, WinExplorerFileCommands.OpenRemoteFile) {
			_sandbox = sandbox;
			_localFilePath = localFilePath;
		}

		public override string ActionTitle {
			get { return ScmWinExplorerResources.DOWNLOAD_LATEST; }
		}

		protected override string ErrorMessage {
			get { return ScmWinExplorerResources.Error_Downloading_Latest; }
		}

		/// <summary>
		/// Throws NotSupportedException, so no work is built through the base operation path;
		/// ExecuteCommandExplicitly is the route that performs the download.
		/// </summary>
		protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
			throw new NotSupportedException();
		}

		public override void ExecuteCommandExplicitly(object sender) {
			DoLoginBeforeOperation(new System.Threading.ThreadStart(DoDownloadLatest));
		}

		/// <summary>
		/// The delegate is not invoked here but handed to FilesystemUtil.DoLoginOperation, together
		/// with the sandbox and a one-element array holding the file path.
		/// </summary>
		private void DoLoginBeforeOperation(Delegate dlg) {
			FilesystemUtil.DoLoginOperation(_sandbox, new[] {
				_localFilePath
			}, ScmWinExplorerResources.DOWNLOAD_LATEST, dlg, true);
		}

		private void DoDownloadLatest() {
			var progressDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.DOWNLOAD_LATEST);
			var runner = new OperationRunner<object, object>(progressDialog) {
				IsBlocking = true,
				CanCancel = true
			};
			// Written inside the work lambda and read in the completion lambda. Starting as an
			// empty string means a run that never reaches the download leaves nothing to save.
			string remoteFileLocalPath = string.Empty;
			runner.Run((inparm, monitor) => {
				try {
					monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.Fetching_remote_file_details, 100);
					FilesystemUtil.GetResourcePropertiesArgs args = new FilesystemUtil.GetResourcePropertiesArgs(_sandbox,
						_localFilePath, true);
					ResourcePropertiesDTO resourceProperties = FilesystemUtil.DoGetResourceProperties(args,new SubProgressMonitor(monitor, 20));

					// Every id passed to the calls below comes from Share, so a missing Share or a
					// false Shared flag fails the operation here, before any repository call.
					if (resourceProperties.Share == null || !resourceProperties.Shared)
					{
						throw new Exception(ScmWinExplorerResources.Resource_not_shared);
					}
					var teamRepository =
						TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(resourceProperties.Share.RepositoryId);
					string remotePath = PathUtil.GetResourcePath(resourceProperties.RemotePath);
					string repositoryUrlToConnect;
					bool isRemoteStream;
					string remoteWorkspaceItemId;
					string remoteWorkspaceName;
					string remotePathoid;
					bool pendingChanges;
					string shareId;
					string iconUrl;
					// Resolves the flow target through out parameters; the item lookup and the
					// download below take repositoryUrlToConnect and remoteWorkspaceItemId from
					// them.
					FilesystemClient.DefaultInstance.GetFlowTargetInfo(teamRepository, _localFilePath, resourceProperties.Share.SandboxPath,
					                                           resourceProperties.Share.ContextItemId,
					                                           resourceProperties.Share.ComponentItemId,
					                                           out repositoryUrlToConnect, out isRemoteStream,
					                                           out remoteWorkspaceItemId, out remoteWorkspaceName,
					                                           out remotePathoid, out pendingChanges, out shareId,
					                                           out iconUrl,
					                                           new SubProgressMonitor(monitor, 20));

					ScmVersionable remoteItem = FilesystemClient.DefaultInstance.GetRemoteItemInfo(teamRepository, _localFilePath,
					                                                                    resourceProperties.Share.SandboxPath,
					                                                                    resourceProperties.Share.ContextItemId,
					                                                                    remoteWorkspaceItemId,
					                                                                    repositoryUrlToConnect,
					                                                                    resourceProperties.Share.ComponentItemId,
					                                                                    remotePath,
					                                                                    new SubProgressMonitor(monitor, 40)
						);
                    // The item and its Versionable are both required, because the download needs
                    // the versionable's ItemId and StateId.
                    if (remoteItem == null || remoteItem.Versionable == null) {
						throw new ResourceNotFoundException(ScmWinExplorerResources.Versionable_not_found);
					}

					// The name used for the download comes from the remote item's path, not from
					// the local file path.
					string latestFileName = ResilientPath.GetFileName(remoteItem.Path);
					// The download uses the connection for repositoryUrlToConnect from the flow
					// target, not the teamRepository found from the share.
					var repositoryConnection = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrlToConnect);
					remoteFileLocalPath = FilesystemClient.DefaultInstance.GetRemoteFile(repositoryConnection, remoteWorkspaceItemId,
					                                                             resourceProperties.Share.ComponentItemId,
					                                                             remoteItem.Versionable.ItemId,
					                                                             remoteItem.Versionable.StateId,
					                                                             latestFileName,
					                                                             new SubProgressMonitor(monitor, 40)
						);
					if (string.IsNullOrEmpty(remoteFileLocalPath)) {
						throw new ContentDownloadFailedException(ScmWinExplorerResources.Error_downloading_contents);
					}
				} finally {
					// Done runs in finally, so the monitor is closed whether the steps finish or
					// throw.
					monitor.Done();
				}
                return inparm;
			}, new object(), (inparm, outparm, isCancelled, e) => {
                // The order matters: a cancel returns silently and an exception is reported
                // through ExceptionHandler. Only a clean run with a non-empty path reaches the
                // save dialog.
                if (isCancelled) {
                    return;
                }
                if (e != null) {
                    ExceptionHandler.HandleException(ScmWinExplorerResources.DOWNLOAD_LATEST, ScmWinExplorerResources.Error_Downloading_Latest, e);
                    return;
                }
                if (string.IsNullOrEmpty(remoteFileLocalPath)) {
                    return;
                }
				HandleFileSave(remoteFileLocalPath);
			});
		}



		private void HandleFileSave(string remoteFileLocalPath) {
			var fileName = ResilientPath.GetFileName(remoteFileLocalPath);

			// OverwritePrompt makes the dialog confirm before an existing file is chosen; the copy
			// below then overwrites it.
			var sfd = new Microsoft.Win32.SaveFileDialog {
				FileName = fileName,
				OverwritePrompt = true
			};
			// ShowDialog returns a nullable bool. Anything but true, whether false or null, counts
			// as cancel, and nothing is copied.
			bool? result = sfd.ShowDialog();
		    if (result != true)
			{
				return;
			}
			try {
				// Copy the file to requested location.
				File.Copy(remoteFileLocalPath, sfd.FileName, true);
				// File.Copy carries the source attributes over, so resetting them to Normal clears
				// a read-only or other flag the downloaded file had.
				File.SetAttributes(sfd.FileName, FileAttributes.Normal);
                // The default answer is Yes, so simply accepting opens the saved copy through the
                // shell.
                var result1 = MessageDialog.YesNo(ScmWinExplorerResources.Download_Complete_Title, ScmWinExplorerResources.Download_Complete_Message, MessageBoxResult.Yes);
                if (result1.Equals(MessageBoxResult.Yes))
                    {
                        Shell32.OpenFile(sfd.FileName);
                    }

            } catch (Exception e) {
				// A failure while copying, resetting attributes or opening is reported with the
				// chosen target name. The user may then open the downloaded file where it lies;
				// the default answer is No.
				ExceptionHandler.HandleException(ScmWinExplorerResources.File_Save_Title,
				                                 string.Format(ScmWinExplorerResources.File_Save_Error, sfd.FileName), e);
                var result1 = MessageDialog.YesNo(ScmWinExplorerResources.Open_Temporary_File, ScmWinExplorerResources.Open_Temporary_File_Question, MessageBoxResult.No);
                if (result1.Equals(MessageBoxResult.Yes))
				{
					Shell32.OpenFile(remoteFileLocalPath);
                }
            }
        }
	}
}
