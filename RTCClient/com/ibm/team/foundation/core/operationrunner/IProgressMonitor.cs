namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// Reports the progress of a long running operation and carries the user's request to cancel it.
    /// </summary>
    public interface IProgressMonitor
    {
        bool Canceled { get; set; }

        string Subtask { set; }

        void BeginWork(string name, int totalWork);

        void Worked(int work);

        void Done();
    }
}
