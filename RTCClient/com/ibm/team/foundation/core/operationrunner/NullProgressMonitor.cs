namespace com.ibm.team.foundation.core.operationrunner
{
    /// <summary>
    /// A progress monitor that reports nowhere; it only keeps the cancel request.
    /// </summary>
    public class NullProgressMonitor : IProgressMonitor
    {
        public bool Canceled { get; set; }

        public string Subtask { set { } }

        public IProgressMonitor BeginWork(string name, int totalWork)
        {
            return this;
        }

        public void Worked(int work)
        {
        }

        public void Done()
        {
        }
    }
}
