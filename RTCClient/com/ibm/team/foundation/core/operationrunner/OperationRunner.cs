using System;
using System.Diagnostics;
using System.Threading;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Runs an operation on a background thread while a viewer shows its progress, then hands
    /// the result, the cancel state and any exception to a completion delegate.
    /// A blocking run returns after the completion, which then runs on the caller's thread;
    /// a non-blocking run returns at once and the completion runs on the background thread.
    /// </summary>
    public class OperationRunner<TIn, TOut>
    {
        public delegate TOut RunWithProgress(TIn input, IProgressMonitor monitor);

        public delegate void RunCompleted(TIn input, TOut output, bool isCancelled, Exception e);

        private readonly IProgressViewer viewer;

        public OperationRunner(IProgressViewer viewer)
        {
            this.viewer = viewer ?? new HiddenProgressViewer();
        }

        /// <summary>Whether Run waits for the operation and its completion.</summary>
        public bool IsBlocking { get; set; }

        /// <summary>Whether the viewer lets the user cancel.</summary>
        public bool CanCancel { get; set; }

        public void Run(RunWithProgress operation, TIn input, RunCompleted completed)
        {
            if (operation == null)
            {
                throw new ArgumentNullException("operation");
            }
            IProgressMonitor monitor = viewer.Open(IsBlocking, CanCancel);
            Outcome outcome = new Outcome();
            ManualResetEvent workDone = new ManualResetEvent(false);
            bool blocking = IsBlocking;
            Thread worker = new Thread(() =>
            {
                Execute(operation, input, monitor, outcome);
                if (!blocking)
                {
                    viewer.Close();
                    Complete(completed, input, outcome);
                }
                workDone.Set();
            });
            worker.IsBackground = true;
            worker.Name = "OperationRunner";
            worker.SetApartmentState(ApartmentState.STA);
            worker.Start();
            if (blocking)
            {
                try
                {
                    viewer.WaitUntilDone(workDone);
                    workDone.WaitOne();
                }
                finally
                {
                    viewer.Close();
                }
                Complete(completed, input, outcome);
            }
        }

        /// <summary>
        /// Runs the operation after the delay, in the background; this call returns at once.
        /// </summary>
        public void Schedule(int delayMilliseconds, RunWithProgress operation, TIn input, RunCompleted completed)
        {
            Thread timer = new Thread(() =>
            {
                Thread.Sleep(Math.Max(0, delayMilliseconds));
                Run(operation, input, completed);
            });
            timer.IsBackground = true;
            timer.Name = "OperationRunner.Schedule";
            timer.SetApartmentState(ApartmentState.STA);
            timer.Start();
        }

        private static void Execute(RunWithProgress operation, TIn input, IProgressMonitor monitor, Outcome outcome)
        {
            try
            {
                outcome.Output = operation(input, monitor);
            }
            catch (OperationCanceledException)
            {
                outcome.Cancelled = true;
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
                outcome.Error = ex;
            }
            outcome.Cancelled |= monitor != null && monitor.Canceled;
        }

        private static void Complete(RunCompleted completed, TIn input, Outcome outcome)
        {
            if (completed == null)
            {
                if (outcome.Error != null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "OperationRunner: an operation without completion failed: " + outcome.Error.Message);
                }
                return;
            }
            try
            {
                completed(input, outcome.Output, outcome.Cancelled, outcome.Error);
            }
            catch (Exception ex)
            {
                RTCTrace.Exception(ex);
            }
        }

        private sealed class Outcome
        {
            public TOut Output;
            public bool Cancelled;
            public Exception Error;
        }
    }
}
