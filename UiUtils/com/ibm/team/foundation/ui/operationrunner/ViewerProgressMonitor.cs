/*
 * Records progress from the working thread under a lock and forwards each change to a display
 * callback on the dispatcher at background priority. Every change takes a snapshot of task,
 * subtask and fraction under the lock and queues it, so the callback never sees a half-updated
 * state. Nesting is counted in depth: only the outermost BeginWork sets the task and total, and
 * only its matching Done fills the bar.
 */
using System;
using System.Windows.Threading;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.operationrunner
{
    /// <summary>
    /// The monitor of a viewer with a user interface: it counts the work of the operation's
    /// first BeginWork and passes task, subtask and fraction done to the viewer's thread.
    /// </summary>
    internal sealed class ViewerProgressMonitor : IProgressMonitor
    {
        private readonly Dispatcher dispatcher;
        private readonly Action<string, string, double> show;
        private readonly object stateLock = new object();
        private string task;
        private string subtask;
        private int totalWork;
        private int worked;
        /// <summary>
        /// The number of open BeginWork calls; Done never lets it drop below zero.
        /// </summary>
        private int depth;

        public ViewerProgressMonitor(Dispatcher dispatcher, Action<string, string, double> show)
        {
            this.dispatcher = dispatcher;
            this.show = show;
        }

        public bool Canceled { get; set; }

        public string Subtask
        {
            set
            {
                lock (stateLock)
                {
                    subtask = value;
                }
                Update();
            }
        }

        public IProgressMonitor BeginWork(string name, int totalWork)
        {
            lock (stateLock)
            {
                // only the outermost BeginWork sets the scale; nested ones come through SubProgressMonitor
                if (depth++ == 0)
                {
                    task = name;
                    this.totalWork = totalWork;
                    worked = 0;
                }
            }
            Update();
            return this;
        }

        public void Worked(int work)
        {
            lock (stateLock)
            {
                worked += work;
            }
            Update();
        }

        public void Done()
        {
            lock (stateLock)
            {
                if (depth > 0 && --depth == 0)
                {
                    // Example: a total of 10 with 7 worked shows 0.7; the outermost Done sets
                    // worked to 10, so the bar ends full.
                    worked = totalWork;
                }
            }
            Update();
        }

        private void Update()
        {
            string currentTask;
            string currentSubtask;
            double fraction;
            lock (stateLock)
            {
                currentTask = task;
                currentSubtask = subtask;
                // Clamped to 1 when Worked overshoots, for example 12 of 10; a total of zero or
                // less shows 0.
                fraction = totalWork > 0 ? Math.Min(1.0, (double) worked / totalWork) : 0.0;
            }
            dispatcher.BeginInvoke(DispatcherPriority.Background, show, currentTask, currentSubtask, fraction);
        }
    }
}
