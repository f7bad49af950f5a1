namespace com.ibm.team.foundation.core.status
{
    /// <summary>
    /// The outcome of an operation: its severity and message.
    /// </summary>
    public class Status
    {
        public Status(Severity severity, string message)
        {
            Severity = severity;
            Message = message;
        }

        public Severity Severity { get; private set; }

        public string Message { get; private set; }
    }
}
