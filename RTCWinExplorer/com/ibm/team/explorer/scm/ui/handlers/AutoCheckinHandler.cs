/*
 * Checks in a sandbox's changed files automatically when the sandbox cache raises an auto check-in
 * event, and reports the outcomes as desktop notifications. The single DefaultInstance keeps one
 * delegate, which SubscribeToAutoCheckin adds to SandboxInformatonCache and
 * UnsubscribeToAutoCheckin removes. For each changed file the handler picks a target change set
 * and checks the file's versionable in. It then raises notifications for an out-of-sync workspace,
 * deleted resources and commit dilemmas. Change sets filled during one event are tracked so later
 * files in that event avoid them, and a connection warning is shown at most once per host within
 * one event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.foundation.service;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.scm.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.dilemma;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core.client;


namespace com.ibm.team.explorer.scm.ui.handlers {
    /// <summary>
    /// Start the automatic check-in of modified files that are shared in a scm repository.
    /// Check-in will be proposed to the user when a file is saved
    /// </summary>
    internal sealed class AutoCheckinHandler {
        /// <summary>
        /// Created when the type is first used; the constructor is private, so this is the only
        /// instance.
        /// </summary>
        public static readonly AutoCheckinHandler DefaultInstance = new AutoCheckinHandler();

        /// <summary>
        /// Stored once so that the very same delegate object is passed to both the add call and the
        /// remove call.
        /// </summary>
        private readonly EventHandler<AutoCheckinEventArgs> _autoCheckInDelegate;

		AutoCheckinHandler()
		{
            _autoCheckInDelegate = DefaultInstance_AutoCheckinChanges;
		}

        public void SubscribeToAutoCheckin ()
        {
            SandboxInformatonCache.DefaultInstance.AddAutoCheckDelegate (_autoCheckInDelegate);
        }

        public void UnsubscribeToAutoCheckin ()
        {
            SandboxInformatonCache.DefaultInstance.RemoveAutoCheckinDelegate (_autoCheckInDelegate);
        }

        /// <summary>
        /// The handler for the method an has to fulfill the contract.
        /// In comparison to PostChangedHandlerImpl.checkinChanges,
        /// that is currently also not called from the Filesystem,
        /// since there is no distinction, that can be made between eclipse editors
        /// and non eclipse editors. This is essentially the version of the windows client
        /// that does this currently.
        /// </summary>
        private void DefaultInstance_AutoCheckinChanges (object sender, AutoCheckinEventArgs args)
        {
            // A null args, a null changes map or an empty sandbox path ends the event with no
            // check-in and no notification.
            if (args == null) return;

            if (args._changes == null || String.IsNullOrEmpty (args._sandbox)) {
                return;
            }
            var monitor = new NullProgressMonitor ();

            // Both collections live for one event only. warnedRepos holds host names already
            // warned about. usedChangeSets maps a component and workspace pair to the change set
            // ids that check-ins in this loop committed to.
            var warnedRepos = new HashSet<string> ();
            var usedChangeSets = new Dictionary<ChangeSetKey, List<String>> ();

            foreach (var changedFile in args._changes.Keys) {
                var unresolvedFilePath = changedFile;
                try {
                    UnresolvedFileSyncInfo unrSyncInfo = args._changes[unresolvedFilePath];

                    // Any exception from this lookup lands in the catch blocks below, so the file
                    // is skipped or, for an out-of-sync workspace, the whole event ends.
                    FilesystemUtil.DoGetResourceProperties(new FilesystemUtil.GetResourcePropertiesArgs(
                        args._sandbox, unresolvedFilePath),
                        new SubProgressMonitor(monitor, 10));

                    string repositoryId = unrSyncInfo.versionId;
                    var client = FilesystemClient.DefaultInstance;

                    // The query takes the file's versionId, held in repositoryId. When it returns
                    // any sync info, the first entry supplies the change set id and the repository
                    // URL.
                    SyncCache.Instance.GetActiveChangesetDataForOutgoingFiles(new string[] { repositoryId },
                        out OutgoingFileSyncInformation[] syncInfos, new SubProgressMonitor(monitor, 1));

                    CheckInResultDTO checkInResultDto;
                    // Without sync info, the target comes from the cached change sets for this
                    // component and workspace. With no cache entry, or no unused empty change set
                    // in it, the file is checked in to a new change set.
                    if (syncInfos == null || syncInfos.Length == 0) {
                        //the unresolved resource does not belong to active connection
                        SandboxInformatonCache.DefaultInstance.ChangesetInformationCache.
                            TryGetValue(new ChangeSetKey(unrSyncInfo.componentItemId, unrSyncInfo.workspaceItemId), out List<ChangesetInfo> allChangeSets);

                        string changesetToCommit = null;
                        if (allChangeSets != null) {
                            changesetToCommit = FindChangeSetIdToCheckin(unrSyncInfo, allChangeSets, usedChangeSets);
                        }

                        if (changesetToCommit == null) {
                            checkInResultDto = FilesystemUtil.CheckinVersionableIdsToNewChangeset(args._sandbox, unrSyncInfo.repositoryUrl, new String[] { unrSyncInfo.versionId },
                                unrSyncInfo.workspaceItemId, unrSyncInfo.componentItemId, new SubProgressMonitor(monitor, 1));
                        } else {
                            checkInResultDto = client.CheckInVersionables(args._sandbox, unrSyncInfo.repositoryUrl, unrSyncInfo.workspaceItemId, unrSyncInfo.componentItemId, 
                                changesetToCommit, null, new String[] { unrSyncInfo.versionId }, null, null, new SubProgressMonitor(monitor, 10));
                        }
                    } else {
                        string changesetId = syncInfos[0].changesetId;
                        string repoUrl = syncInfos[0].wkspSyncDTO.RepositoryUrl;
                        string versionId = unrSyncInfo.versionId;

                        checkInResultDto = client.CheckInVersionables(args._sandbox, repoUrl,
                            unrSyncInfo.workspaceItemId, unrSyncInfo.componentItemId, changesetId, null, new String[] { versionId }, null, null, new SubProgressMonitor(monitor, 10));

                    }
                    // A null result skips only this file; the loop goes on with the next one.
                    if (checkInResultDto == null) continue;

                    HandleAfterCheckinNotifications(changedFile, unrSyncInfo, checkInResultDto);

                    //we notified the user to deliver the changesets again
                    if (checkInResultDto.OutOfSyncShares != null) {
                        // HandleAfterCheckinNotifications has already shown the out-of-sync
                        // notice, so the remaining changed files are not checked in during this
                        // event.
                        return;
                    }

                    // A result is recorded only if it has exactly one committed change set.
                    // Example: files a and b share component C and workspace W, and the cache
                    // lists empty change sets cs1 then cs2. File a goes to cs1, which is stored
                    // under (C, W). For file b, FindChangeSetIdToCheckin skips cs1 and returns
                    // cs2, even though this loop never updates cs1's cached IsEmpty flag.
                    if (checkInResultDto != null && checkInResultDto.ChangeSetsCommitted != null && checkInResultDto.ChangeSetsCommitted.Length == 1) {
                        //non empty list of changeset in the newChangeSets, one file per checkin, so one new changeset
                        ChangeSetKey key = new ChangeSetKey(unrSyncInfo.componentItemId, unrSyncInfo.workspaceItemId);
                        List<string> newChangeSetIds;
                        if (usedChangeSets.ContainsKey(key)) {
                            newChangeSetIds = usedChangeSets[key];

                        } else {
                            newChangeSetIds = new List<string>();
                        }
                        newChangeSetIds.Add(checkInResultDto.ChangeSetsCommitted[0]);
                        // Writing the list back also creates the entry the first time a key is
                        // seen.
                        usedChangeSets[key] = newChangeSetIds;
                    }
                } catch (WorkspaceOutofSyncException woose) {
                    // An out-of-sync workspace ends the whole event after one notification, the
                    // same as the OutOfSyncShares case above.
                    RTCTrace.Exception(woose);
                    ProvideOutOfSyncNotification();
                    return;
                } catch (AuthenticationRequiredException are) {
                    // Authentication failures, and any TeamRepositoryException whose remote type
                    // is a connection exception, lead to a notice about the request's host. Every
                    // other failure is only traced, and the loop moves on to the next file.
                    RTCTrace.Exception(are);
                    //This happens if a user does not log in into a repository
                    ParseRequestUriAndNotify(are.RequestURI, warnedRepos, unresolvedFilePath);
                } catch (DaemonAuthenticationRequiredException dare) {
                    RTCTrace.Exception(dare);
                    ParseRequestUriAndNotify(dare.RequestURI, warnedRepos, unresolvedFilePath);
                } catch (TeamRepositoryException tre) {
                    RTCTrace.Exception(tre);
                    if (tre.RemoteExceptionType.Equals("com.ibm.team.repository.common.transport.ConnectionException")) {
                        ParseRequestUriAndNotify(tre.RequestURI, warnedRepos, unresolvedFilePath);
                    }
                } catch (Exception ex) {
                    RTCTrace.Exception(ex);
                } finally {
                    // Runs after every file, including one left by continue, so Done is called on
                    // the shared monitor once per file handled.
                    monitor.Done();
                }
            }
        }

        /// <summary>
        /// Walks allChangeSets in order and returns the first change set that is empty and not yet
        /// used in this event for the same component and workspace. Returns null when none
        /// qualifies, and the caller then creates a new change set.
        /// </summary>
        private string FindChangeSetIdToCheckin(UnresolvedFileSyncInfo unrSyncInfo, List<ChangesetInfo> allChangeSets, Dictionary<ChangeSetKey, List<String>> usedChangeSets) {
            usedChangeSets.TryGetValue(new ChangeSetKey(unrSyncInfo.componentItemId, unrSyncInfo.workspaceItemId), out List<String> newChangeSetIds);

            foreach (ChangesetInfo cs in allChangeSets) {
                if (newChangeSetIds != null && newChangeSetIds.Contains(cs.ChangeSetId)) {
                    continue;
                }
                if (cs.IsEmpty) {
                    return cs.ChangeSetId;
                }
            }
            return null;

        }

        /// <summary>
        /// The three checks are independent, so one result can raise an out-of-sync notice, a
        /// deleted-resource notice and a dilemma notice together.
        /// </summary>
        private static void HandleAfterCheckinNotifications(string unresolvedFilePath, UnresolvedFileSyncInfo unrSyncInfo,
            CheckInResultDTO checkInResultDto) {

            if (checkInResultDto.OutOfSyncShares != null) {
                ProvideOutOfSyncNotification();

            }
            // The deleted notice needs both at least one committed change set and the sync info's
            // deleted flag.
            if (checkInResultDto.ChangeSetsCommitted != null && checkInResultDto.ChangeSetsCommitted.Length > 0 && unrSyncInfo.deleted) {
                ProvideDeletedResourcesDeliverNotification(unrSyncInfo);
            }
            if (checkInResultDto.CommitDilemma != null) {
                ProvideCommitDilemmaNotification(unresolvedFilePath, checkInResultDto.CommitDilemma);
            }
        }

        private static void ProvideDeletedResourcesDeliverNotification(UnresolvedFileSyncInfo unresolvedFileSyncInfo) {
            string notificationMessage;
            // Only the type string "folder" selects the folder message. Any other value, null
            // included, falls to default and gets the file message.
            switch (unresolvedFileSyncInfo.versionableItemType) {
                case "folder":
                    notificationMessage = ScmUILibraryCommonMessages.FolderDeletedMessageWithAction;
                    break;
                default:
                    notificationMessage = ScmUILibraryCommonMessages.FileDeletedMessageWithAction;
                    break;
            }
            NotificationData notification = new NotificationData {
                DetailedMessage = string.Empty,
                HandleClick = false,
                Message = notificationMessage,
                Title = ScmUILibraryCommonMessages.ResourcesDeleted
            };
            ClientEnvironment.CurrentINotificationProvider.SetNotification(notification);
        }


        private static void ProvideCommitDilemmaNotification(string filePath, CommitDilemmaDTO commitDilemma) {
            if (commitDilemma == null) {
                return;
            }

            // Only encoding failures set failureFound; a line delimiter failure is traced but does
            // not by itself raise the user notification.
            bool failureFound = false;

            if (commitDilemma.EncodingFailures != null && commitDilemma.EncodingFailures.Length > 0) {
                foreach (EncodingErrorDTO encodingFailure in commitDilemma.EncodingFailures) {
                    failureFound = true;
                    string msg = String.Empty;
                    // When both flags are set, the malformed-content message replaces the
                    // unknown-encoding one because it is assigned second.
                    if (encodingFailure.UnknownEncoding) {
                        msg = string.Format("Encoding of the file is not supported. Encoding of the file \"{0}\" is {1}", filePath, encodingFailure.Encoding);
                    }
                    if (encodingFailure.MalformedContent) {
                        msg = string.Format("File's contents are malformed. Encoding of the file \"{0}\" is {1}", filePath, encodingFailure.Encoding);
                    }
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Error checking in file {0}. More details: {1}", filePath, msg));
                }
            } else if (commitDilemma.LineDelimiterFailures != null && commitDilemma.LineDelimiterFailures.Length > 0) {
                // Line delimiter failures are looked at only when there are no encoding failures,
                // because of the else-if.
                foreach (LineDelimiterErrorDTO lineDelimiterFailure in commitDilemma.LineDelimiterFailures) {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, String.Format("Error checking in file {0}. The given line delimiter {1} is not supported",
                        filePath, lineDelimiterFailure.LineDelimiter));
                }

            }

            // The && operator binds tighter than ||, so any one condition raises a single failure
            // notice: an encoding failure, or a non-empty list of broken links, non-interoperable
            // links or deleted predecessors.
            if (failureFound || commitDilemma.BrokenLinks != null && commitDilemma.BrokenLinks.Length > 0 ||
                commitDilemma.NonInteroperableLinks != null && commitDilemma.NonInteroperableLinks.Length > 0 ||
                commitDilemma.PredecessorDeletedShareables != null && commitDilemma.PredecessorDeletedShareables.Length > 0
                ) {

                ProvideCheckInFailureNotification(filePath);
            }
        }


        /// <summary>
        /// The message joins the check-in failure text for the file with the not-connected text for
        /// the host. HandleClick is true, and RepositoryNotConnectedAction is the detail.
        /// </summary>
        private static void ProvideRepositoryNotConnectedNotification(string filePath, string hostName) {
            NotificationData notification = new NotificationData {
                DetailedMessage = ScmUILibraryCommonMessages.RepositoryNotConnectedAction,
                HandleClick = true,
                Message = String.Format("{0}. {1}", String.Format(ScmUILibraryCommonMessages.CheckInFailureMessage, filePath),
                                                    String.Format(ScmUILibraryCommonMessages.RepositoryNotConnected, hostName)),
                Title = ScmUILibraryCommonMessages.CheckInFailureTitle
            };
            ClientEnvironment.CurrentINotificationProvider.SetNotification(notification);
        }

        private static void ParseRequestUriAndNotify(String requestUri, HashSet<String> repoWarnedMap, String unresolvedFilePath) {
            String redirectedRequestUri = requestUri;
            String hostName;
            int port;
            // Warnings are keyed by host name alone, so requests to one host on different ports
            // share a single warning.
            RepositoryUtils.ParseRepositoryURI(redirectedRequestUri, out hostName, out port);
            // When no host name comes back from parsing, nothing is shown and the host is not
            // recorded.
            if (String.IsNullOrEmpty(hostName)) {
                return;
            }
            if (!repoWarnedMap.Contains(hostName)) {
                //Only display the repository not connected warning once per invalid repository
                repoWarnedMap.Add(hostName);
                ProvideRepositoryNotConnectedNotification(unresolvedFilePath, hostName);
            }
        }


        /// <summary>
        /// File could not be checked in, Notify user <br></br>
        /// </summary>
        /// <param name="filePath">path of file that could not be checked in.</param>
        private static void ProvideCheckInFailureNotification(string filePath) {

            // Unlike the out-of-sync and deleted notices, HandleClick is true here, and the detail
            // directs the user to the log files.
            NotificationData notification = new NotificationData {
                DetailedMessage = String.Format("{0}. {1}",
                                                ScmUILibraryCommonMessages.CheckLogFiles,
                                                ScmUILibraryCommonMessages.OpenLogsShell),
                HandleClick = true,
                Message = String.Format("{0}", String.Format(ScmUILibraryCommonMessages.CheckInFailureMessage, filePath)),
                Title = ScmUILibraryCommonMessages.CheckInFailureTitle
            };
            ClientEnvironment.CurrentINotificationProvider.SetNotification(notification);
        }

        /// <summary>
        /// Provide notification to the user that the file was not checked in because of a outofsync issue
        /// </summary>
        private static void ProvideOutOfSyncNotification() {
            NotificationData notification = new NotificationData {
                DetailedMessage = string.Empty,
                HandleClick = false,
                Message = ScmUILibraryCommonMessages.WorkspaceOutOfSyncMessage,
                Title = ScmUILibraryCommonMessages.WorkspaceOutOfSyncTitle
            };
            ClientEnvironment.CurrentINotificationProvider.SetNotification(notification);
        }


    }



}
