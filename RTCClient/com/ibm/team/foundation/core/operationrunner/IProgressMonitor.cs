namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Reports the progress of a long running operation and carries the user's request to cancel it.
    /// </summary>
    public interface IProgressMonitor
    {
        bool Canceled { get; set; }

        string Subtask { set; }

        /// <returns>this monitor, so that callers may write monitor = monitor.BeginWork(...)</returns>
        IProgressMonitor BeginWork(string name, int totalWork);

        void Worked(int work);

        void Done();
    }
}
