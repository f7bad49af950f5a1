/*
 * Turns sync-cache events from SandboxExplorerEventMediator and ScmEventMediator into user
 * notifications sent through ClientEnvironment.CurrentINotificationProvider.
 * SubscribeToSyncChanges attaches the five private handlers, and UnSubscribeToSyncChanges detaches
 * them; nothing is shown until Subscribe has been called. The out-of-sync handler posts its
 * notification straight away on the raising thread. The conflict, local conflict, incoming and
 * new-item handlers each run their check through a non-blocking, non-cancellable OperationRunner
 * with a HiddenProgressViewer, and they only trace any exception in the completion callback. Every
 * notification is a fresh NotificationData, and HandleClick is false only for the out-of-sync
 * warning.
 */
using System;
using System.IO;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui;

namespace com.ibm.team.explorer.scm.handlers {
    internal sealed class SyncCacheChangsNotificationHandler {

        /// <summary>
        /// Single shared instance; subscribe and unsubscribe both lock on it, so calls from
        /// different threads do not interleave.
        /// </summary>
        public static readonly SyncCacheChangsNotificationHandler DefaultInstance = new SyncCacheChangsNotificationHandler();

        private SyncCacheChangsNotificationHandler() {

        }

        #region WarnTeamMembers
        /// <summary>
        /// Ignores the sandbox path and workspace ids carried in the event args and shows one fixed
        /// message with an empty detailed message.
        /// </summary>
        private void DefaultInstance_ResourcesOutOfSync(object sender, ResourcesOutOfSyncEventArgs e) {
            NotificationData notificationData = new NotificationData() {
                Message = ScmUILibraryCommonMessages.WorkspaceOutOfSyncMessage,
                Title = ScmUILibraryCommonMessages.WorkspaceOutOfSyncTitle,
                DetailedMessage = string.Empty,
                HandleClick = false
            };
            ClientEnvironment.CurrentINotificationProvider.SetNotification(notificationData);
        }
        #endregion WarnTeamMembers

        #region NewResourcesHandler
        /// <summary>
        /// Works out whether the new unresolved paths are files, folders or both, and picks the
        /// notification text to match.
        /// </summary>
        private void DefaultInstance_NewUnresolvedItems(object sender, RefreshItemsEventArgs e) {
            HiddenProgressViewer hiddenProgressViewer = new HiddenProgressViewer();
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(hiddenProgressViewer) {
                IsBlocking = false,
                CanCancel = false
            };

            operationRunner.Run(delegate(object inparms, IProgressMonitor monitor) {
                try {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, UiUtilsCommonResources.Operation_in_progress, 100);

                    // An empty list posts nothing, but monitor.Done still runs in the finally
                    // block.
                    if (e.refreshedItems.Count > 0) {
                        bool addedFiles = false;
                        bool addedFolders = false;
                        foreach (string refreshedItem in e.refreshedItems) {
                            try {
                                // A path counts as a file if it exists as a file; only otherwise
                                // is it checked as a directory, so every path adds to at most one
                                // of the two flags.
                                FileInfo fileInfo = new FileInfo(refreshedItem);
                                if (fileInfo.Exists) {
                                    addedFiles = true;
                                } else {
                                    DirectoryInfo directoryInfo = new DirectoryInfo(refreshedItem);
                                    // The folder flag needs both existence and the Directory
                                    // attribute.
                                    if (directoryInfo.Exists &&
                                        (directoryInfo.Attributes & FileAttributes.Directory).Equals(
                                            FileAttributes.Directory)) {
                                        addedFolders = true;
                                    }
                                }
                            } catch (Exception exception) {
                                // A path that throws, for example one with invalid characters, is
                                // traced and skipped, and the other paths are still classified.
                                RTCTrace.Exception(exception);
                            }
                        }

                        string message;
                        string detailedMessage;
                        // For example, with one existing file and one existing folder both flags
                        // are set and the combined messages are used; with folders only, the
                        // folder messages are used; with files only, the file messages are used.
                        if (addedFiles && addedFolders) {
                            message = ScmUILibraryCommonMessages.NewFilesAndFoldersAddedMessage;
                            detailedMessage = ScmUILibraryCommonMessages.NewFilesAndFoldersAddedDetailedMessage;
                        } else if (addedFolders) {
                            message = ScmUILibraryCommonMessages.NewFoldersAddedMessage;
                            detailedMessage = ScmUILibraryCommonMessages.NewFoldersAddedDetailedMessage;
                        } else if (addedFiles) {
                            message = ScmUILibraryCommonMessages.NewFilesAddedMessage;
                            detailedMessage = ScmUILibraryCommonMessages.NewFilesAddedDetailedMessage;
                        } else {
                            // Reached when no path exists any more, for example when every item
                            // was deleted after the event, so no notification is posted; the
                            // finally block still calls monitor.Done.
                            return inparms;
                        }

                        // HandleClick is true, unlike the out-of-sync warning.
                        NotificationData notificationData = new NotificationData() {
                            DetailedMessage = detailedMessage,
                            HandleClick = true,
                            Message = message,
                            Title = ScmUILibraryCommonMessages.NewResourcesAddedTitle
                        };
                        ClientEnvironment.CurrentINotificationProvider.SetNotification(notificationData);
                    }
                } finally {
                    monitor.Done();
                }
                return inparms;
            }, new object(), delegate(object inparm, object outparm, bool isCancelled, Exception exp) {
                // The completion callback ignores isCancelled, since CanCancel is false, and only
                // traces failures, so the user never sees a notification error.
                if (exp != null) {
                    RTCTrace.Exception(exp);
                }
            });
        }
        #endregion NewResourcesHandler

        #region ConflictResourcesHandler
        /// <summary>
        /// Posts a conflict notification only when the event carries at least one item; the
        /// detailed conflict text is used as the main Message, and no DetailedMessage is set.
        /// </summary>
        private void DefaultInstance_ConflictChanges(object sender, RefreshItemsEventArgs e) {
            HiddenProgressViewer hiddenProgressViewer = new HiddenProgressViewer();
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(hiddenProgressViewer) {
                IsBlocking = false,
                CanCancel = false
            };

            operationRunner.Run(delegate(object inparms, IProgressMonitor monitor) {
                try {
                    if (e.refreshedItems != null && e.refreshedItems.Count > 0) {
                        NotificationData notificationData = new NotificationData() {
                            Message = ScmUILibraryCommonMessages.ConflictDetailedMessage,
                            Title = ScmUILibraryCommonMessages.ConflictTitle,
                            HandleClick = true
                        };
                        ClientEnvironment.CurrentINotificationProvider.SetNotification(notificationData);
                    }
                } finally {
                    monitor.Done();
                }
                return inparms;
            }, new object(), delegate(object inparm, object outparm, bool isCancelled, Exception exp) {
                if (exp != null) {
                    RTCTrace.Exception(exp);
                }
            });
        }
        #endregion ConflictResourcesHandler

        #region LocalConflictResourcesHandler
        /// <summary>
        /// Same shape as the conflict handler but with the local conflict texts; a null or empty
        /// item list posts nothing.
        /// </summary>
        private void DefaultInstance_LocalConflictChanges(object sender, RefreshItemsEventArgs e) {
            HiddenProgressViewer hiddenProgressViewer = new HiddenProgressViewer();
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(hiddenProgressViewer) {
                IsBlocking = false,
                CanCancel = false
            };

            operationRunner.Run(delegate(object inparms, IProgressMonitor monitor) {
                try {
                    if (e.refreshedItems != null && e.refreshedItems.Count > 0) {
                        NotificationData notificationData = new NotificationData() {
                            Message = ScmUILibraryCommonMessages.LocalConflictDetailedMessage, 
                            Title = ScmUILibraryCommonMessages.LocalConflictTitle,
                            HandleClick = true
                        };
                        ClientEnvironment.CurrentINotificationProvider.SetNotification(notificationData);
                    }
                } finally {
                    monitor.Done();
                }
                return inparms;
            }, new object(), delegate(object inparm, object outparm, bool isCancelled, Exception exp) {
                if (exp != null) {
                    RTCTrace.Exception(exp);
                }
            });
        }
        #endregion LocalConflictResourcesHandler

        #region IncomingResourcesHandler
        /// <summary>
        /// Unlike the two conflict handlers, this one fills DetailedMessage as well as Message.
        /// </summary>
        private void DefaultInstance_IncomingChanges(object sender, RefreshItemsEventArgs e) {
            HiddenProgressViewer hiddenProgressViewer = new HiddenProgressViewer();
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(hiddenProgressViewer) {
                IsBlocking = false,
                CanCancel = false
            };

            operationRunner.Run(delegate(object inparms, IProgressMonitor monitor) {
                try {
                    if (e.refreshedItems != null && e.refreshedItems.Count > 0) {
                        NotificationData notificationData = new NotificationData() {
                            DetailedMessage = ScmUILibraryCommonMessages.NewIncomingChangesDetailedMessage,
                            Message = ScmUILibraryCommonMessages.NewIncomingChangesMessage,
                            Title = ScmUILibraryCommonMessages.NewIncomingChangesTitle,
                            HandleClick = true
                        };
                        ClientEnvironment.CurrentINotificationProvider.SetNotification(notificationData);
                    }
                } finally {
                    monitor.Done();
                }
                return inparms;
            }, new object(), delegate(object inparm, object outparm, bool isCancelled, Exception exp) {
                if (exp != null) {
                    RTCTrace.Exception(exp);
                }
            });
        }
        #endregion IncomingResourcesHandler


        #region SUBSCRIBE/UNSUBSCRIBE

        /// <summary>
        /// With ordinary events, removing a handler that is not attached leaves the event
        /// unchanged, so this can be called when nothing is subscribed.
        /// </summary>
        public void UnSubscribeToSyncChanges() {
            // Uses the same lock as SubscribeToSyncChanges; C# monitors are re-entrant, so the
            // nested call from Subscribe does not deadlock.
            lock (this) {
                SandboxExplorerEventMediator.DefaultInstance.ConflictChanges -= DefaultInstance_ConflictChanges;
                SandboxExplorerEventMediator.DefaultInstance.LocalConflictChanges -=
                    DefaultInstance_LocalConflictChanges;
                SandboxExplorerEventMediator.DefaultInstance.IncomingChanges -= DefaultInstance_IncomingChanges;
                SandboxExplorerEventMediator.DefaultInstance.NewUnresolvedItems -= DefaultInstance_NewUnresolvedItems;
                ScmEventMediator.DefaultInstance.ResourcesOutOfSync -= DefaultInstance_ResourcesOutOfSync;
            }
        }

        public void SubscribeToSyncChanges() {
            lock (this) {
                // Detaches first so that calling Subscribe twice does not attach each handler
                // twice, which would post every notification twice.
                UnSubscribeToSyncChanges();

                SandboxExplorerEventMediator.DefaultInstance.ConflictChanges += DefaultInstance_ConflictChanges;
                SandboxExplorerEventMediator.DefaultInstance.LocalConflictChanges +=
                    DefaultInstance_LocalConflictChanges;
                SandboxExplorerEventMediator.DefaultInstance.IncomingChanges += DefaultInstance_IncomingChanges;
                SandboxExplorerEventMediator.DefaultInstance.NewUnresolvedItems += DefaultInstance_NewUnresolvedItems;
                ScmEventMediator.DefaultInstance.ResourcesOutOfSync += DefaultInstance_ResourcesOutOfSync;
            }
        }

        #endregion SUBSCRIBE/UNSUBSCRIBE
    }
}
