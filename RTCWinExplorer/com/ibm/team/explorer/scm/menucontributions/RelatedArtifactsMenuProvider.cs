/*
 * Contributes open, add and remove related-artifacts entries that share one visibility check and
 * differ only in the operation they pass on. GetContributions stores the Memoizer that
 * CanShowRelatedArtifacts reads, so it has to run first. DoRelatedArtifacts takes the first
 * selected path and runs PreOp in a blocking, cancellable progress dialog to resolve the sandbox.
 * It then queues a call on the dialog's dispatcher that asks
 * RelatedArtifactsLinkedToFileCommandHandler either to add links to that file or to open or remove
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.ibm.team.explorer.scm.resources;
using com.ibm.team.explorer.scm.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.explorer.scm.data;
using System.Windows;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.handlers;

namespace com.ibm.team.explorer.scm.menucontributions 
{
    sealed class RelatedArtifactsMenuProvider 
    {
        /// <summary>
        /// Assigned by GetContributions; CanShowRelatedArtifacts dereferences it, so calling the
        /// predicate first would fail.
        /// </summary>
        Memoizer _m;

        public ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
        {
            _m = m;
            // All three entries use the same predicate, so they show or hide together; none has
            // help text or an icon.
            var list = new List<ExplorerMenuItem>
                           {
                               new ExplorerMenuItem(ScmWinExplorerResources.OpenRelatedArtifacts, 
                                    MenuItemType.Menuitem, CanShowRelatedArtifacts, DoOpenRelatedArtifacts, string.Empty, 74, null),
                               new ExplorerMenuItem(ScmWinExplorerResources.AddRelatedArtifacts,
                                    MenuItemType.Menuitem, CanShowRelatedArtifacts, DoAddRelatedArtifacts, string.Empty, 74, null),
                               new ExplorerMenuItem(ScmWinExplorerResources.RemoveRelatedArtifacts,
                                    MenuItemType.Menuitem, CanShowRelatedArtifacts, DoRemoveRelatedArtifacts, string.Empty, 74, null)
                            };
            return list;
        }

        /// <summary>
        /// Shows the entries only when exactly one non-directory item is selected, the prerequisite
        /// checks pass, and the memoizer reports it shared, not new and not ignored.
        /// </summary>
        internal bool CanShowRelatedArtifacts(IList<FileItem> items)
        {
            if (_m.PreRequisiteChecksFailed())
            {
                return false;
            }
            // An empty selection or a selection of two or more items hides all three entries.
            if (items.Count != 1)
                return false;
           

            // can't go with directories..so must have only one file and it can't be a directory
            foreach (var f in items)
            {
                if (f.IsDirectory)
                    return false;
                // The count check above leaves exactly one item, so the loop stops after checking
                // it.
                break;
            }


            if (_m.AllAreShared() && _m.NoneAreNew() && _m.AllResourcesUnIgnored()) {
                return true;
            }
            return false;
        }
      
        /// <summary>
        /// The title string is used both as the progress dialog title and as the title passed to
        /// the handler.
        /// </summary>
        internal static void DoOpenRelatedArtifacts(IntPtr hwnd, IList<FileItem> items) {
            DoRelatedArtifacts(hwnd, items, RelatedArtifacts_Operation.OPEN, ScmWinExplorerResources.OpenRelatedArtifacts);
        }
        internal static void DoAddRelatedArtifacts(IntPtr hwnd, IList<FileItem> items) {
            DoRelatedArtifacts(hwnd, items, RelatedArtifacts_Operation.ADD, ScmWinExplorerResources.AddRelatedArtifacts);
        }
        internal static void DoRemoveRelatedArtifacts(IntPtr hwnd, IList<FileItem> items) {
            DoRelatedArtifacts(hwnd, items, RelatedArtifacts_Operation.REMOVE, ScmWinExplorerResources.RemoveRelatedArtifacts);
        }

        internal enum RelatedArtifacts_Operation { OPEN, ADD, REMOVE };
        internal static void DoRelatedArtifacts(IntPtr hwnd, IList<FileItem> items, RelatedArtifacts_Operation operation, string title) 
        {
            // An empty or null selection, or a first item without a path, returns before any
            // dialog is created; the path is captured for the queued call below.
            var path = items != null && items.Count > 0 ? items[0].Path : null;
            if (String.IsNullOrEmpty(path))
                return;

            var viewer = new ProgressMonitorDialog(null, title);
            var runner = new OperationRunner<SCMDelegateInParms, SCMDelegateOutParms>(viewer)
            {
                IsBlocking = true,
                CanCancel = true
            };
            runner.Run(delegate(SCMDelegateInParms parms, IProgressMonitor monitor)
            {
                try
                {
                    monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.GET_RESOURCE_PROPS_MSG, 10);
                    return ScmWinExplorerUtils.PreOp(parms, new SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    // Closes the monitor even when PreOp throws.
                    monitor.Done();
                }

            },
            new SCMDelegateInParms(items, viewer.Dispatcher),
             delegate(SCMDelegateInParms inparms, SCMDelegateOutParms outparms, bool isCancelled, Exception e)
             {
                 // Cancelling skips both the error dialog and the artifact operation.
                 if (isCancelled)
                     return;

                 if (e != null)
                 {
                     ScmWinExplorerUtils.CreateAndShowErrorDialog(inparms.Dispatcher, e);
                     return;
                 }

                 // The artifact operation is queued only when both parameter objects and the
                 // dialog's dispatcher exist; otherwise the method ends without showing anything.
                 if (inparms != null && outparms != null && viewer.Dispatcher != null)
                 {
                     // BeginInvoke queues the call at Normal priority on the dialog's dispatcher
                     // thread and returns without waiting for it to run.
                     viewer.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(delegate
                     {
                         // ADD uses a separate handler method; OPEN and REMOVE share one method,
                         // and its flag is true only for REMOVE.
                         if (operation == RelatedArtifacts_Operation.ADD)
                         {
                             RelatedArtifactsLinkedToFileCommandHandler.AddRelatedArtifactsToFile(path, outparms.Sandbox, title);
                         }
                         else
                         {
                             RelatedArtifactsLinkedToFileCommandHandler.OpenOrRemoveRelatedArtifactsLinkedToFile(path, outparms.Sandbox,
                                                                                                                 (operation == RelatedArtifacts_Operation.REMOVE), title);
                         }
                     }));
                 }
             });

        }
    }
}      
