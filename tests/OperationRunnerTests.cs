/*
 * Tests OperationRunner in its two modes. With IsBlocking set, Run returns only after the
 * completion callback has received the output, the exception or the cancelled flag, yet the
 * operation itself runs on another thread. Without it, Run and Schedule return at once, so the
 * test waits on a ManualResetEvent that the callback sets.
 */
using System;
using System.Threading;
using com.ibm.team.foundation.core.operationrunner;
using Xunit;

namespace com.ibm.team.tests
{
    public class OperationRunnerTests
    {
        [Fact]
        public void BlockingRunHandsResultOrErrorToCompletion()
        {
            OperationRunner<int, string> runner = new OperationRunner<int, string>(new HiddenProgressViewer()) { IsBlocking = true };
            int caller = Thread.CurrentThread.ManagedThreadId;
            int worker = 0;
            string result = null;
            Exception error = null;
            // The operation records its thread id, so the test can show that even a blocking run
            // moves the work off the calling thread.
            runner.Run((n, monitor) => { worker = Thread.CurrentThread.ManagedThreadId; return "n=" + n; }, 7,
                (n, output, cancelled, e) => { result = output; error = e; });
            Assert.Equal("n=7", result);
            Assert.Null(error);
            Assert.NotEqual(caller, worker);

            bool wasCancelled = true;
            // An exception thrown by the operation reaches the callback as its error argument,
            // with a null output and cancelled false.
            runner.Run((n, monitor) => { throw new InvalidOperationException("boom"); }, 1,
                (n, output, cancelled, e) => { result = output; error = e; wasCancelled = cancelled; });
            Assert.Null(result);
            Assert.IsType<InvalidOperationException>(error);
            Assert.False(wasCancelled);

            // Setting Canceled and then calling CheckCancel ends the run as cancelled: the
            // callback gets cancelled true and no exception, and "late" is never delivered.
            runner.Run((n, monitor) => { monitor.Canceled = true; ProgressMonitorUtil.CheckCancel(monitor); return "late"; }, 1,
                (n, output, cancelled, e) => { error = e; wasCancelled = cancelled; });
            Assert.True(wasCancelled);
            Assert.Null(error);
        }

        [Fact]
        public void NonBlockingAndScheduledRunsCompleteInBackground()
        {
            OperationRunner<string, string> runner = new OperationRunner<string, string>(new HiddenProgressViewer());
            ManualResetEvent done = new ManualResetEvent(false);
            string result = null;
            runner.Schedule(10, (s, monitor) => s.ToUpper(), "abc", (s, output, cancelled, e) => { result = output; done.Set(); });
            // The callback fires on a background thread. The five-second limit on WaitOne keeps
            // the test from hanging if it never comes.
            Assert.True(done.WaitOne(5000));
            Assert.Equal("ABC", result);

            done.Reset();
            Exception error = null;
            // A null input makes ToUpper throw. The NullReferenceException goes to the callback
            // rather than escaping Run.
            runner.Run((s, monitor) => s.ToUpper(), null, (s, output, cancelled, e) => { error = e; done.Set(); });
            Assert.True(done.WaitOne(5000));
            Assert.IsType<NullReferenceException>(error);
        }
    }
}
