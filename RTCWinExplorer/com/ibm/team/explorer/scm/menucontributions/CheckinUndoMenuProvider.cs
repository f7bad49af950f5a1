/*
 * Builds the shell context-menu entries for checking in local changes, checking in to a chosen
 * change set, editing an outgoing change set's comment and undoing local changes. GetContributions
 * must run before any predicate, because it stores the Memoizer in _m and builds the change-set
 * submenu that CanShowCheckinToChangesets later inspects. Every Do action follows one pattern. A
 * blocking, cancellable OperationRunner gathers sandbox data on a worker delegate with progress.
 * Its completion callback then stops on cancel, error or a null result. Otherwise it hands the
 * actual operation to CheckinUndoUtility on the progress dialog's dispatcher.
 */
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.resources;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.sandboxexplorer;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.util;
using System;
using System.Windows;
using System.Windows.Threading;

namespace com.ibm.team.explorer.scm.menucontributions
{
    /// <summary>
    /// Holds per-selection state in its fields, so the predicates it hands out answer only for the
    /// selection last passed to GetContributions.
    /// </summary>
    internal sealed class CheckinUndoMenuProvider
    {
        /// <summary>
        /// Change-set labels are cut to their first 40 characters with no ellipsis; a 55-character
        /// label keeps characters 0 through 39.
        /// </summary>
        private const int MaxLabelLength = 40;
        /// <summary>
        /// Set by GetContributions and read by every CanShow predicate; it is null until
        /// GetContributions has run.
        /// </summary>
        private Memoizer _m;
        /// <summary>
        /// Replaced on each GetContributions call; the popup's visibility predicate reads it to
        /// decide whether any child would be enabled.
        /// </summary>
        private List<ExplorerMenuItem> _changesetSubMenuItems;

        /// <summary>
        /// Returns four items in a fixed order: plain check-in, the check-in-to-change-set popup,
        /// edit comment and undo. The first two share the CHECKIN label, and their predicates
        /// decide which one applies.
        /// </summary>
        public ICollection<ExplorerMenuItem> GetContributions(List<FileItem> fileItems, Memoizer m)
        {
            _m = m;
            List<ExplorerMenuItem> returnItems = new List<ExplorerMenuItem>();
            returnItems.Add(new ExplorerMenuItem(ScmWinExplorerResources.CHECKIN, MenuItemType.Menuitem, CanShowCheckin, DoCheckin, ScmWinExplorerResources.CHECKIN_HELP, (int)HelpContextEnum.SCM_CHECKIN_AND_UNDO, ExplorerImageCollection.GetImagePath("checkin-menu.ico")));

            // Create sub menu for checkin to changeset, which will be populated on show
            ExplorerMenuItem checkinToChangesetsItem = new ExplorerMenuItem(ScmWinExplorerResources.CHECKIN, MenuItemType.Popupitem, CanShowCheckinToChangesets, DoCheckinToChangesets, ScmWinExplorerResources.CHECKIN_HELP, (int)HelpContextEnum.SCM_CHECKIN_AND_UNDO, ExplorerImageCollection.GetImagePath("checkin-menu.ico")); 
            // The children are computed here from cache data current at this call and kept in the
            // field so the popup's predicate can query them.
            _changesetSubMenuItems = GetChangesetChildMenuItems(fileItems);
            checkinToChangesetsItem.ChildMenuItems = _changesetSubMenuItems;
            returnItems.Add(checkinToChangesetsItem);

            returnItems.Add(new ExplorerMenuItem(ScmWinExplorerResources.EDITCOMMENT, MenuItemType.Menuitem, CanShowEditComment, DoEditComment, ScmWinExplorerResources.EDITCOMMENT_HELP, (int)HelpContextEnum.SCM_CHECKIN_AND_UNDO, ExplorerImageCollection.GetImagePath("check-in-comment.ico")));
            returnItems.Add(new ExplorerMenuItem(ScmWinExplorerResources.UNDO, MenuItemType.Menuitem, CanShowUndo, DoUndo, ScmWinExplorerResources.UNDO_HELP, (int)HelpContextEnum.SCM_CHECKIN_AND_UNDO, ExplorerImageCollection.GetImagePath("undo-menu.ico")));
            return returnItems;
        }

        /// <summary>
        /// The first entry is always New change set, followed by one entry per cached change set
        /// for the first selected item's component and workspace. Only items[0] is consulted. An
        /// empty selection, missing ids or a cache miss leaves just the New entry.
        /// </summary>
        private List<ExplorerMenuItem> GetChangesetChildMenuItems(IList<FileItem> items)
        {
            List<ExplorerMenuItem> retItems = new List<ExplorerMenuItem>();
            retItems.Add(new ExplorerMenuItem(ScmWinExplorerResources.NewChangeset, MenuItemType.Menuitem, ShouldShowNewChangeSet, DoNewChangeSet, ScmWinExplorerResources.NewChangesetHelp, (int)HelpContextEnum.SCM_NEW_CHANGESET, ExplorerImageCollection.GetImagePath("new-changeset-menu.ico")));
            // An empty list gives null here, which skips the lookup below.
            FileItem item = items.Count > 0 ? items[0] : null;
            if (item != null && !String.IsNullOrEmpty(item.WorkspaceItemId) && !String.IsNullOrEmpty(item.ComponentItemId))
            {
                ChangeSetKey key = new ChangeSetKey(item.ComponentItemId, item.WorkspaceItemId);

                List<ChangesetInfo> changesetsList;
                // Only the cache is read; nothing is fetched, so a missing key produces no
                // change-set entries.
                if (SandboxInformatonCache.DefaultInstance.ChangesetInformationCache.TryGetValue(key, out changesetsList))
                {
                    foreach (ChangesetInfo info in changesetsList)
                    {
                        string label = null;
                        // The label starts from the first work-item description and then appends
                        // the comment. A description "Fix login" with comment "tweak" gives "Fix
                        // login - tweak". A comment alone gives just the comment. Neither falls
                        // back to NoComment.
                        if (info.WorkItemDescription != null && info.WorkItemDescription.Length > 0)
                        {
                            label = info.WorkItemDescription[0];
                        }
                        if (!String.IsNullOrEmpty(info.ChangesetComment))
                        {
                            label = !String.IsNullOrEmpty(label) ? String.Format("{0} - {1}", label, info.ChangesetComment) : info.ChangesetComment;
                        }
                        if (String.IsNullOrEmpty(label))
                        {
                            label = ScmWinExplorerResources.NoComment;
                        }
                        if (label.Length > MaxLabelLength)
                        {
                            label = label.Substring(0, MaxLabelLength);
                        }
                        // This value is captured by the click lambda below, so each menu entry
                        // checks in to its own change set.
                        ChangesetInfo changeSetParm = ChangesetInfo.GetChangeSetInfo(info);
                        // The icon marks the current change set, and the help text embeds the
                        // possibly truncated label.
                        ExplorerMenuItem menuItem = new ExplorerMenuItem(label, MenuItemType.Menuitem, CanShowChangeSetMenuItem, (nint hwnd, IList<FileItem> passedInItems) =>
                                                            DoExistingChangeSetMenuItem(changeSetParm, passedInItems),
                                                            String.Format(ScmWinExplorerResources.CheckinChangesetHelp, label),
                                                            (int)HelpContextEnum.SCM_CHECKIN_TO_CHANGESET,
                                                            changeSetParm.IsCurrent
                                                            ? ExplorerImageCollection.GetImagePath("current-changeset-menu.ico")
                                                            : ExplorerImageCollection.GetImagePath("changeset-menu.ico"));

                        retItems.Add(menuItem);
                    }
                }
            }
            return retItems;
        }

        /// <summary>
        /// Shared by the New change set entry and every existing change-set entry. A folder
        /// selection must be one folder, shared, with one share root, and either dirty with nothing
        /// outgoing or structurally unresolved. Any other selection must be shared, share one root,
        /// be dirty and have nothing outgoing.
        /// </summary>
        private bool CanShowChangeSetMenuItem(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }
            else if (_m.AllAreFolders())
            {
                // show for single folder
                if (items.Count > 1)
                {
                    // Several folders are rejected even when each one would qualify alone.
                    return false;
                }
                else if (_m.AllAreShared() && _m.AllHaveSameShareRoot())
                {
                    if ((_m.AllAreDirty() && _m.NoneAreOutgoing()) || _m.AllAreStructurallyUnresolved())
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && _m.AllAreDirty() && _m.NoneAreOutgoing())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks in to the change set chosen in the submenu by passing its ChangeSetId with the
        /// new-change-set flag false, unlike DoNewChangeSet, which passes an empty id and true.
        /// </summary>
        private static void DoExistingChangeSetMenuItem(ChangesetInfo info, IList<FileItem> items)
        {
            ProgressMonitorDialog resourcesDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.CHECKIN);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> resourceOpRunner
             = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(resourcesDialog)
             {
                 IsBlocking = true,
                 CanCancel = true
            };
            resourceOpRunner.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
                {
                    // Done runs whether PreOp returns or throws, so the progress monitor is always
                    // closed.
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                        return ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new SCMDelegateInParms(items, resourcesDialog.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                {
                    // Order matters: a cancel ends quietly, an error is shown on the dialog's
                    // dispatcher, and a null result ends quietly.
                    if (isCancelled)
                    {
                        return;
                    }
                    else if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }

                    if (outparms == null)
                    {
                        return;
                    }
                    // The comment prompt and the check-in are posted to the dispatcher because the
                    // prompt is UI.
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
                    {
                        RTCShellPreferencesManager prefmgr = RTCShellPreferencesManager.DefaultInstance;
                        SourceControlPreferences scPrefs = prefmgr.GetSourceControlPreferences();
                        string comment = String.Empty;
                        // The comment stays empty unless the preference asks for a prompt, which
                        // starts from the change set's existing comment. Only when both prompt and
                        // okButton are false does the check-in get abandoned.
                        if (scPrefs.PromptCheckinComment)
                        {
                            //get comment from user
                            bool okButton = false;
                            bool prompt = FilesystemUtil.GetChangeSetComment(null, info.ChangesetComment, ref comment,
                                                                             ref okButton);
                            if (!prompt && !okButton)
                            {
                                return;
                            }
                        }
                        CheckinUndoUtility.CheckinToAChangeset(outparms.Sandbox, outparms.Sharedir, inparms.Paths,
                                                               info.ChangeSetId, false, comment);
                    });
                }
            );
        }

        private bool CanShowCheckinToChangesets(IList<FileItem> items)
        {
            if (_changesetSubMenuItems == null)
            {
                return false; // should not happen
            }
            if (_changesetSubMenuItems.Count == 0)
            {
                return false;
            }
            // any sub menu contribution visible, then checkin to changeset is visible
            foreach (ExplorerMenuItem item in _changesetSubMenuItems)
            {
                if (item.ShouldEnable(items))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The popup's own action does nothing; the work is done by its child entries.
        /// </summary>
        private static void DoCheckinToChangesets(nint hwnd, IList<FileItem> items)
        {
            // NOP as this should not happen
        }

        /// <summary>
        /// Uses the same rule as the existing change-set entries, so New change set appears
        /// whenever an existing one would.
        /// </summary>
        private bool ShouldShowNewChangeSet(IList<FileItem> items)
        {
            return CanShowChangeSetMenuItem(items);
        }

        /// <summary>
        /// Mirrors DoExistingChangeSetMenuItem, but the prompt starts blank and CheckinToAChangeset
        /// receives an empty id with the flag true.
        /// </summary>
        private static void DoNewChangeSet(nint hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog resourcesDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.CHECKIN);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> resourceOpRunner
             = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(resourcesDialog)
             {
                 IsBlocking = true,
                 CanCancel = true
             };
            resourceOpRunner.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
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
                },
                new SCMDelegateInParms(items, resourcesDialog.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    else if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }

                    if (outparms == null)
                    {
                        return;
                    }
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
                    {
                        RTCShellPreferencesManager prefmgr = RTCShellPreferencesManager.DefaultInstance;
                        SourceControlPreferences scPrefs = prefmgr.GetSourceControlPreferences();
                        string comment = string.Empty;
                        if (scPrefs.PromptCheckinComment)
                        {
                            //get comment from user
                            bool okButton = false;
                            // Starts blank because no change set exists yet whose comment could be
                            // offered.
                            bool prompt = FilesystemUtil.GetChangeSetComment(null, string.Empty, ref comment, ref okButton);

                            if (!prompt && !okButton)
                            {
                                return;
                            }
                        }

                        CheckinUndoUtility.CheckinToAChangeset(outparms.Sandbox, outparms.Sharedir, inparms.Paths,
                            string.Empty, true, comment);
                    });
                }
            );
        }

        /// <summary>
        /// Requires shared items under one share root that are all outgoing; unlike the check-in
        /// entries, dirtiness is not checked.
        /// </summary>
        private bool CanShowEditComment(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }
            else if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && _m.AllAreOutgoing())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads no preferences and shows no prompt here; only the sandbox and paths are passed on,
        /// and Sharedir is not used.
        /// </summary>
        private static void DoEditComment(nint hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog resourcesDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.EDITCOMMENT);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> resourceOpRunner
             = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(resourcesDialog)
             {
                 IsBlocking = true,
                 CanCancel = true
             };
            resourceOpRunner.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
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
                },
                new SCMDelegateInParms(items, resourcesDialog.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    else if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }

                    if (outparms == null)
                    {
                        return;
                    }
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
                    {
                        CheckinUndoUtility.EditOutgoingChangeSetComment(outparms.Sandbox, inparms.Paths);
                    });
                }
            );
        }

        /// <summary>
        /// Shared items under one share root qualify when all are dirty, or when all are folders
        /// and none are symlinks. Unlike check-in, several folders are allowed, and a clean folder
        /// still qualifies.
        /// </summary>
        private bool CanShowUndo(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }
            else if (_m.AllAreShared() && _m.AllHaveSameShareRoot()) 
            {
                if (_m.AllAreDirty() || (_m.AllAreFolders() && _m.NoneAreSymlinks()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The worker resolves versionable ids for the local changes instead of calling PreOp.
        /// Those ids reach Undo through SCMDelegateParmsVersionables, and no comment is involved.
        /// </summary>
        private static void DoUndo(nint hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog resourcesDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.UNDO);

            OperationRunner<SCMDelegateInParms, SCMDelegateParmsVersionables> resourceOpRunner
             = new OperationRunner<SCMDelegateInParms, SCMDelegateParmsVersionables>(resourcesDialog)
             {
                 IsBlocking = true,
                 CanCancel = true
             };
            resourceOpRunner.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                        return ScmWinExplorerUtils.GetTargetVersionableIdsForLocalChanges(inparms, new SubProgressMonitor(monitor, 100));
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new SCMDelegateInParms(items, resourcesDialog.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateParmsVersionables outparms, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    else if (e != null)
                    {
                        // Of the actions here, only undo also traces its failure before showing
                        // the dialog.
                        RTCTrace.Msg(TraceLevel.Error, "Error getting versionable ids in CheckinUndoMenuProvider" + e);
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }

                    if (outparms == null)
                    {
                        return;
                    }
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
                    {
                        CheckinUndoUtility.Undo(outparms.Sandbox, outparms.Sharedir, inparms.Paths, outparms.VersionableIds);
                    });
                }
            );
        }

        /// <summary>
        /// For one shared folder with one share root, this folder test is the exact negation of the
        /// change-set entries' test. A folder that is dirty with nothing outgoing, or one that is
        /// structurally unresolved, goes to the submenu; any other such folder gets plain Check in.
        /// For other selections this needs everything dirty and outgoing, while the submenu needs
        /// nothing outgoing, so a mix of outgoing and non-outgoing items shows neither.
        /// </summary>
        private bool CanShowCheckin(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }
            else if (_m.AllAreFolders())
            {
                // show for single folder
                if (items.Count > 1)
                {
                    return false;
                }
                else if (_m.AllAreShared() && _m.AllHaveSameShareRoot())
                {
                    // Negation of the condition in CanShowChangeSetMenuItem: !(A) && !(B) equals
                    // !(A || B).
                    if (!(_m.AllAreDirty() && _m.NoneAreOutgoing()) && !_m.AllAreStructurallyUnresolved())
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && _m.AllAreDirty() && _m.AllAreOutgoing())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The worker does PreOp on 40 progress ticks and then reads any existing change-set
        /// comment for the paths on 50 ticks. It uses that comment to decide whether to prompt. The
        /// result reaches the UI delegate through captured locals.
        /// </summary>
        private static void DoCheckin(nint hwnd, IList<FileItem> items)
        {
            ProgressMonitorDialog resourcesDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.CHECKIN);

            OperationRunner<SCMDelegateInParms, SCMDelegateOutParms> resourceOpRunner
             = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(resourcesDialog)
             {
                 IsBlocking = true,
                 CanCancel = true
             };
            
            // Written on the worker and read by the UI delegate, which is scheduled only from the
            // completion callback, after the worker has returned its result.
            string oldComment = null;
            bool canAskForCheckinComment = false;

            resourceOpRunner.Run(
                delegate(SCMDelegateInParms inparms, IProgressMonitor monitor)
                {
                    try
                    {
                        monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                        SCMDelegateOutParms parms = ScmWinExplorerUtils.PreOp(inparms, new SubProgressMonitor(monitor, 40));

                        bool pendingChanges;

                        // pendingChanges is filled here, and together with the returned comment it
                        // drives the prompt decision below.
                        oldComment = FilesystemUtil.GetCommentFromChangeset(parms.Sandbox, FileItem.GetPaths(items),
                            out pendingChanges, new SubProgressMonitor(monitor,50));

                        RTCShellPreferencesManager prefmgr = RTCShellPreferencesManager.DefaultInstance;
                        SourceControlPreferences scPrefs = prefmgr.GetSourceControlPreferences();

                        // Prompts only when there are pending changes, no existing comment and the
                        // preference is on. With an existing comment "wip" there is no prompt, and
                        // CheckIn receives a null comment.
                        canAskForCheckinComment = pendingChanges && string.IsNullOrEmpty(oldComment) && scPrefs.PromptCheckinComment;

                        return parms;
                    }
                    finally
                    {
                        monitor.Done();
                    }
                },
                new SCMDelegateInParms(items, resourcesDialog.Dispatcher),
                delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    else if (e != null)
                    {
                        ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                        return;
                    }

                    // A null inparms or outparms ends the action quietly, after the cancel and
                    // error checks.
                    if (inparms == null || outparms == null)
                    {
                        return;
                    }
                    
                    ScmWinExplorerUtils.RunNonBlockingUiDelegate(inparms.Dispatcher, delegate
                    {
                        // Stays null when no prompt is shown and is passed to CheckIn as is.
                        string comment = null;
                        bool addToQueue = false;
                        bool okButton = false;

                        if(canAskForCheckinComment)
                        {
                            // canAskForCheckinComment already requires oldComment to be null or
                            // empty, so this prefill always resolves to string.Empty.
                            bool prompt = FilesystemUtil.GetChangeSetComment(null,
                                !string.IsNullOrEmpty(oldComment) ? oldComment : string.Empty, ref comment,
                                ref okButton);

                            // Abandons the check-in only when the prompt returned false and OK was
                            // not pressed.
                            if (!prompt && !okButton)
                            {
                                return;
                            }
                            // Prompt true with okButton false gives addToQueue true, so the
                            // check-in still runs and queues. Pressing OK gives false.
                            addToQueue = !okButton; // add to queue when user cancels window
                        }
                        // Plain check-in passes no change-set id; addToQueue and the comment come
                        // from the prompt step above, or stay at false and null when no prompt was
                        // shown.
                        CheckinUndoUtility.CheckIn(outparms.Sandbox, outparms.Sharedir, inparms.Paths, addToQueue, comment);
                    });
                }
            );
        }
    }
}
