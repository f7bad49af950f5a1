namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// A monitor for a part of the parent's work: the work done here is scaled to the ticks
    /// given by the parent, and the parent is advanced by them once this monitor is done.
    /// </summary>
    public class SubProgressMonitor : IProgressMonitor
    {
        private readonly IProgressMonitor parent;
        private readonly int parentTicks;
        private int totalWork;
        private double worked;
        private int reported;
        private bool done;

        public SubProgressMonitor(IProgressMonitor parent, int parentTicks)
        {
            this.parent = parent ?? new NullProgressMonitor();
            this.parentTicks = parentTicks;
        }

        public bool Canceled
        {
            get { return parent.Canceled; }
            set { parent.Canceled = value; }
        }

        public string Subtask
        {
            set { parent.Subtask = value; }
        }

        public IProgressMonitor BeginWork(string name, int totalWork)
        {
            this.totalWork = totalWork;
            if (!string.IsNullOrEmpty(name))
            {
                parent.Subtask = name;
            }
            return this;
        }

        public void Worked(int work)
        {
            if (done || totalWork <= 0)
            {
                return;
            }
            worked += work;
            int ticks = (int) (parentTicks * System.Math.Min(1.0, worked / totalWork));
            if (ticks > reported)
            {
                parent.Worked(ticks - reported);
                reported = ticks;
            }
        }

        public void Done()
        {
            if (done)
            {
                return;
            }
            done = true;
            if (parentTicks > reported)
            {
                parent.Worked(parentTicks - reported);
                reported = parentTicks;
            }
        }
    }
}
