using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.operationrunner
{
    /// <summary>
    /// Shows the progress of an operation as text in a TextBlock of a page (a wizard page, say).
    /// A blocking run keeps the page's thread responsive until the work is done.
    /// </summary>
    public class EmbeddedProgressViewer : IProgressViewer
    {
        private readonly TextBlock block;
        private readonly bool clearWhenDone;

        public EmbeddedProgressViewer(TextBlock block)
            : this(block, false)
        {
        }

        /// <param name="clearWhenDone">whether the text is removed once the work is over</param>
        public EmbeddedProgressViewer(TextBlock block, bool clearWhenDone)
        {
            this.block = block;
            this.clearWhenDone = clearWhenDone;
        }

        public IProgressMonitor Open(bool isBlocking, bool canCancel)
        {
            // isBlocking and canCancel are ignored. The monitor only reports progress to the
            // block, through the block's dispatcher.
            return new ViewerProgressMonitor(block.Dispatcher, ShowProgress);
        }

        public void WaitUntilDone(WaitHandle workDone)
        {
            Dispatcher dispatcher = block.Dispatcher;
            // A plain wait is used only off the block's thread. On that thread a nested dispatcher
            // frame keeps the page responsive until the thread pool sees workDone signalled once.
            if (!dispatcher.CheckAccess())
            {
                workDone.WaitOne();
                return;
            }
            DispatcherFrame frame = new DispatcherFrame();
            ThreadPool.RegisterWaitForSingleObject(workDone,
                (state, timedOut) => frame.Continue = false, null, Timeout.Infinite, true);
            Dispatcher.PushFrame(frame);
        }

        public void Close()
        {
            if (clearWhenDone)
            {
                // This is queued at Background priority, so it runs after work already queued at
                // higher priority on the block's dispatcher, from whatever thread Close is called
                // on.
                block.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => block.Text = string.Empty));
            }
        }

        private void ShowProgress(string task, string subtask, double fraction)
        {
            string text = string.IsNullOrEmpty(subtask) ? task : task + " - " + subtask;
            // For example, task "Load", subtask "items" and fraction 0.42 give "Load - items
            // (42%)".
            block.Text = string.Format("{0} ({1:0}%)", text, fraction * 100);
        }
    }
}
