/*
 * Runs work item tasks on the outgoing change sets of selected files, each under a blocking,
 * cancellable status viewer. Associate and remove both go through Link, which asks for numbers in
 * a dialog and passes them to WorkItemLinks with a remove flag. Show lists the described work
 * items in a message box. Run wraps every task and reports its failures.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.workitem.util;

namespace com.ibm.team.explorer.scm.workitems.provider
{
    /// <summary>
    /// The work items of the current outgoing change sets of selected files: associates work items (asked by
    /// number) with them, takes associations away, or lists the associated work items.
    /// </summary>
    public static class AssociateRemoveWorkItemUtility
    {
        private const string AssociateTitle = "Associate Work Items";
        private const string WorkItemNumbers = "Work item numbers, separated by commas:";
        private const string NoWorkItem = "The change sets of the selected files are associated with no work item.";

        public static void AssociateWorkItemsWithProgress(string[] paths, string sandbox)
        {
            Link(paths, sandbox, AssociateTitle, false);
        }

        public static void RemoveWorkItems(string[] paths, string sandbox, string title)
        {
            Link(paths, sandbox, title, true);
        }

        public static void ShowWorkItems(string[] paths, string sandbox, string title)
        {
            List<string> workItems = null;
            // The message box appears only when Run reports success, so workItems has been set by
            // then.
            if (Run(title, monitor => workItems = WorkItemLinks.Describe(paths, sandbox, monitor)))
            {
                // An empty list shows the no-work-item text; otherwise the box shows one work item
                // per line.
                MessageBox.Show(workItems.Count == 0 ? NoWorkItem : string.Join(Environment.NewLine, workItems), title);
            }
        }

        private static void Link(string[] paths, string sandbox, string title, bool remove)
        {
            InputDialog dialog = new InputDialog(null, title, WorkItemNumbers, string.Empty);
            // Cancelling the dialog does nothing.
            if (WPFUtil.ShowModalDialog(dialog) == true)
            {
                // Commas and spaces both separate, and empty pieces are dropped: "12, 34,," gives
                // 12 and 34. An empty answer gives no numbers, and the link call still runs.
                string[] numbers = dialog.Value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Run(title, monitor => WorkItemLinks.Link(paths, sandbox, numbers, remove, monitor));
            }
        }

        private static bool Run(string title, Action<IProgressMonitor> work)
        {
            bool done = false;
            OperationRunner<object, object> runner = new OperationRunner<object, object>(
                ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(null, title)) { IsBlocking = true, CanCancel = true };
            runner.Run((input, monitor) =>
            {
                work(monitor);
                return null;
            }, null, (input, output, cancelled, e) =>
            {
                if (e != null && !cancelled)
                {
                    ExceptionHandler.Handle(title, e.Message, e);
                }
                // True only when there was no exception and no cancel; the caller reads it after
                // Run returns.
                done = e == null && !cancelled;
            });
            return done;
        }
    }
}
