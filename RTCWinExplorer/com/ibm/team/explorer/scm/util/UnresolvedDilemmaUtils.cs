/*
 * Builds the warning dialogs shown when sandbox files have unresolved changes before an accept or
 * deliver. Each public method turns the unresolved entries into full file paths and passes them as
 * toggleable details to one shared dialog helper. The helper returns the button the user chose,
 * and returns Cancel when the dialog gives no answer.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.explorer.scm.resources;

namespace com.ibm.team.explorer.scm.util
{
	public sealed class UnresolvedDilemmaUtils
	{
		public static MessageBoxResult ShowExistingUnresolvedMessageForAccept(IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos)
		{
			return ShowWaitForSyncDialog(unresolvedFileSyncInfos, ScmWinExplorerResources.WaitForExistingFilesToBeSyncedAccept);
		}

		public static MessageBoxResult ShowExistingUnresolvedMessageForDeliver(IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos)
		{
			return ShowWaitForSyncDialog(unresolvedFileSyncInfos, ScmWinExplorerResources.WaitForExistingFilesToBeSyncedDeliver);
		}

		/// <summary>
		/// Unlike the wait-for-sync dialogs, this one lists OK first, labelled as an
		/// acknowledgement, and Cancel second to abort the operation.
		/// </summary>
		public static MessageBoxResult AskForNewUnresolvedChanges(IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos)
		{
			MessageBoxResult[] buttons = { MessageBoxResult.OK, MessageBoxResult.Cancel };
			string[] buttonLabels = { ScmWinExplorerResources.UnderstoodMsg, ScmWinExplorerResources.CancelOperationMsg };
			return ShowDetailsDialog(ScmWinExplorerResources.AcceptOverwriteWarningTitle,
				ScmWinExplorerResources.AcceptOverwriteNewFilesWarningMessage,
				GetFileNames(unresolvedFileSyncInfos), buttons, buttonLabels);
		}

		private static MessageBoxResult ShowWaitForSyncDialog(IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos, string message)
		{
			IList<string> fileNames = GetFileNames(unresolvedFileSyncInfos);
			// Cancel comes first and OK, labelled continue, second; each label is matched to its
			// button by array position.
			MessageBoxResult[] buttons = { MessageBoxResult.Cancel, MessageBoxResult.OK };
			string[] buttonLabels = { ScmWinExplorerResources.CANCELOPERATION, ScmWinExplorerResources.CONTINUE_OPERATION };
			return ShowDetailsDialog(ScmWinExplorerResources.UnresolvedChangesTitle, message, fileNames, buttons, buttonLabels);
		}

		private static MessageBoxResult ShowDetailsDialog(string title, string message, IList<string> details, MessageBoxResult[] buttons, string[] buttonLabels)
		{
			// The dialog has no owner window, and Cancel is its default result.
			BasicMessageDialogWithToggleDetails dialog = new BasicMessageDialogWithToggleDetails(null, title, message, details,
				SystemIcons.Warning, buttons, MessageBoxResult.Cancel, buttonLabels);
			bool? shown = dialog.ShowDialog();
			// A null ShowDialog result counts as Cancel, so callers never go ahead without an
			// answer.
			if (!shown.HasValue)
			{
				return MessageBoxResult.Cancel;
			}
			return dialog.Result;
		}

		private static IList<string> GetFileNames(IEnumerable<UnresolvedFileSyncInfo> unresolvedFileSyncInfos)
		{
			List<string> fileNames = new List<string>();
			// A null sequence gives an empty list, so the dialog still opens, just with no
			// details.
			if (unresolvedFileSyncInfos == null)
			{
				return fileNames;
			}
			foreach (UnresolvedFileSyncInfo info in unresolvedFileSyncInfos)
			{
				// Each entry's sandboxPath and relative path are joined by ResilientPath.Combine
				// into one displayed path.
				fileNames.Add(ResilientPath.Combine(info.sandboxPath, info.path));
			}
			return fileNames;
		}
	}
}
